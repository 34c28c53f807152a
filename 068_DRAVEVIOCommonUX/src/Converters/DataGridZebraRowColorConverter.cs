/*
 * Chooses a row background from the main window's resources. Selected rows get Selected, and the
 * grid's TransparentBackground makes other rows transparent. Rows at multiples of ZebraRowIndex
 * get ZebraRow, and all remaining rows get BasicRow. The component is taken from value 4; when it
 * is missing or not the library's DataGrid, every unselected row gets BasicRow.
 */
using DRAVEVIO.CommonUX.Controls.DataGrid;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DRAVEVIO.CommonUX.Converters
{
    public class DataGridZebraRowColorConverter : IMultiValueConverter
    {
        public string BasicRow { get; set; }

        public string ZebraRow { get; set; }

        public string Selected { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var dataGridRow = values[0] as DataGridRow;
            var mainWindow = Application.Current.MainWindow;
            var dataGridRowPresenterParent = ItemsControl.ItemsControlFromItemContainer(dataGridRow);
            if (dataGridRowPresenterParent == null)
            {
                return mainWindow?.TryFindResource(BasicRow);
            }
            
            int rowIndex = dataGridRowPresenterParent.ItemContainerGenerator.IndexFromContainer(dataGridRow);

            // Selection is checked before TransparentBackground, so a selected row stays coloured
            // on a transparent grid.
            if (dataGridRow.DataContext is IDataGridRowItemSelectable item && item.IsSelected)
            {
                return mainWindow?.TryFindResource(Selected);
            }
            else
            {
                var component = values[4] as DRAVEVIO.CommonUX.Controls.DataGrid.DataGrid;
                if (component != null)
                {
                    if(component.TransparentBackground)
                    {
                        return new SolidColorBrush { Color = Colors.Transparent };
                    }
                    // For example, ZebraRowIndex 2 gives ZebraRow to rows 0, 2 and 4. A value of 0
                    // or less disables zebra rows and avoids a modulo by zero.
                    if (component.ZebraRowIndex > 0 && rowIndex % component.ZebraRowIndex == 0)
                    {
                        return mainWindow?.TryFindResource(ZebraRow);
                    }
                }
                return mainWindow?.TryFindResource(BasicRow);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
