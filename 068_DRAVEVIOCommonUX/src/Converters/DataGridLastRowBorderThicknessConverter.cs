/*
 * Gives a DataGrid row a 1-unit bottom border, or none when it should show no border. There is no
 * border when the grid's only item is an ObservableCollection of DataGridFooterItem. There is also
 * none when the row's item is the last in Items and the header visibility in value 6 is Collapsed.
 */
using DRAVEVIO.CommonUX.Controls.DataGrid;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    public class DataGridLastRowBorderThicknessConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var dataGridRow = values[0] as DataGridRow;
            var dataGrid = values[1] as System.Windows.Controls.DataGrid;
            // Values 6 is unboxed directly, so anything other than a boxed Visibility throws here.
            var headerVisibility = (Visibility)values[6];
            var dataGridRowPresenterParent = ItemsControl.ItemsControlFromItemContainer(dataGridRow);

            // Example: with 5 items, a DataContext at index 4 makes isLastRow true. A duplicate
            // object is found at its first index, so a later copy is not treated as last.
            bool isLastRow = dataGrid.Items.IndexOf(dataGridRow.DataContext) == dataGrid.Items.Count - 1;

            bool isOnlyFooter = dataGrid.Items.Count == 1 && dataGrid.Items[0] is ObservableCollection<DataGridFooterItem>;

            // If only the footer is shown, or the row is the last one and header visibility is collapsed, no row border should appear
            if (isOnlyFooter) 
            {
                return new Thickness(0, 0, 0, 0);
            }
            else if (!isOnlyFooter && isLastRow && headerVisibility == Visibility.Collapsed)
            {
                return new Thickness(0, 0, 0, 0);
            }
            else
            {
                return new Thickness(0, 0, 0, 1);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
