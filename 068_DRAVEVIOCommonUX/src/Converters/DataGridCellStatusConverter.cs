using DRAVEVIO.CommonUX.Controls.DataGrid;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    // When column is bound to a DataGridRowItem, sets the same Tag for the cell as the one on the DataGridRowItem with the same name as the column
    public class DataGridCellStatusConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects five values in order: row, cell, grid, column property name, cell presenter.
        /// Only the name and presenter are read, plus the cell's DataContext as binding source.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var dataGridRow = (DataGridRow)values[0];
            var cell = (DataGridCell)values[1];
            var dataGrid = (System.Windows.Controls.DataGrid)values[2];
            var propertyName = (string)values[3];
            var cellPresenter = (FrameworkElement)values[4];
            if (propertyName != null)
            {
                var newBinding = new System.Windows.Data.Binding(propertyName)
                {
                    Source = cell.DataContext
                };
                // Side effect: binds the presenter's Tag to the named property. A null name leaves
                // any earlier binding in place.
                cellPresenter.SetBinding(FrameworkElement.TagProperty, newBinding);
            }
            // Returns UnsetValue so the target property keeps its default; the binding exists only
            // to trigger this side effect.
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
