/*
 * Picks a cell background for the library's DataGrid by looking up a brush in the main window's
 * resources, using one of six key names set on the converter. The checks run in a fixed order.
 * First, a row outside a generated container gets BasicColumn. Next, a grid holding only a footer
 * collection gives a transparent footer row and BasicColumn elsewhere. Then selected rows get
 * Selected or SelectedHover, and unselected hovered rows get Hover. After that come the
 * TransparentBackground, highlighted-column and zebra-row rules, and everything left gets
 * BasicColumn. A lookup yields null when there is no main window or the key is not found.
 */
using DRAVEVIO.CommonUX.Controls.DataGrid;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DRAVEVIO.CommonUX.Converters
{
    public class DataGridZebraColumnColorConverter : IMultiValueConverter
    {
        public string BasicColumn { get; set; }

        public string ZebraColumn { get; set; }

        public string ZebraRowAndColumn { get; set; }

        public string Hover { get; set; }

        public string Selected { get; set; }

        public string SelectedHover { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var dataGridRow = values[0] as DataGridRow;
            var dataGridCell = values[1] as DataGridCell;
            var dataGrid = values[2] as System.Windows.Controls.DataGrid;
            var hasMouseOver = (bool)values[4];

            var dataGridComponent = values[6] as DRAVEVIO.CommonUX.Controls.DataGrid.DataGrid;
            var isFooterRow = (bool)values[7];

            var mainWindow = Application.Current.MainWindow;

            var dataGridRowPresenterParent = ItemsControl.ItemsControlFromItemContainer(dataGridRow);
            // ItemsControlFromItemContainer gives null when the row is not a generated container
            // of an items control, so no row index can be taken.
            if (dataGridRowPresenterParent == null)
            {
                return mainWindow?.TryFindResource(BasicColumn);
            }

            // The index is zero-based, or -1 when the generator does not know this container.
            int rowIndex = dataGridRowPresenterParent.ItemContainerGenerator.IndexFromContainer(dataGridRow);

            bool isOnlyFooter = dataGrid.Items.Count == 1 && dataGrid.Items[0] is ObservableCollection<DataGridFooterItem>;

            // No column color if it's only the footer and the row is the footer row
            if (isOnlyFooter && isFooterRow) 
            {
                return new SolidColorBrush(Colors.Transparent);
            }
            // Column color if it's only the footer but the row is not the footer row
            else if (isOnlyFooter && !isFooterRow) 
            {
                return mainWindow?.TryFindResource(BasicColumn);
            }

            // Selected Color if the row is selected
            if (dataGridRow.DataContext is IDataGridRowItemSelectable item && item.IsSelected)
            {
                if(hasMouseOver)
                {
                    return mainWindow?.TryFindResource(SelectedHover);
                }
                return mainWindow?.TryFindResource(Selected);
            }
            // Highlight Color if the row is not selected
            else
            {
                if(hasMouseOver)
                {
                    return mainWindow?.TryFindResource(Hover);
                }
                if (dataGridComponent != null)
                {
                    // TransparentBackground overrides column highlighting and zebra rows, but it
                    // comes after hover and selection, which still get their brushes.
                    if(dataGridComponent.TransparentBackground)
                    {
                        return new SolidColorBrush { Color = Colors.Transparent };
                    }
                    // Only columns of the library's own DataGridColumn type carry IsHighlighted;
                    // standard WPF columns fall through to BasicColumn.
                    var column = dataGridCell.Column as DRAVEVIO.CommonUX.Controls.DataGrid.DataGridColumn;
                    if (column != null)
                    {
                        if (column.IsHighlighted)
                        {
                            // A positive ZebraRowIndex n marks rows whose index is a multiple of
                            // n; for example, n = 3 marks rows 0, 3 and 6. Zero or a negative
                            // value turns the rule off and avoids a modulo by zero. A highlighted
                            // column on a zebra row uses ZebraRowAndColumn, and on other rows it
                            // uses ZebraColumn.
                            if (dataGridComponent.ZebraRowIndex > 0 && rowIndex % dataGridComponent.ZebraRowIndex == 0)
                            {
                                return mainWindow?.TryFindResource(ZebraRowAndColumn);
                            }
                            return mainWindow?.TryFindResource(ZebraColumn);
                        }
                        else if (dataGridComponent.ZebraRowIndex > 0 && rowIndex % dataGridComponent.ZebraRowIndex == 0)
                        {
                            // A zebra row in a column that is not highlighted also gets the
                            // ZebraColumn key.
                            return mainWindow?.TryFindResource(ZebraColumn);
                        }
                    }
                }
            }

            return mainWindow?.TryFindResource(BasicColumn);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
