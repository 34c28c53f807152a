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
    public class DataGridLastRowBorderConverter : IMultiValueConverter
    {
        public string BasicRow { get; set; }

        public string LastRow { get; set; }

        public string DiscreetRow { get; set; }

        public string NoneRow { get; set; }

        /// <summary>
        /// Reads values 0, 1, 5 and 6; values[6] must be a Visibility or the cast throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var dataGridRow = values[0] as DataGridRow;
            var dataGrid = values[1] as System.Windows.Controls.DataGrid;
            var headerVisibility = (Visibility)values[6];
            var dataGridRowPresenterParent = ItemsControl.ItemsControlFromItemContainer(dataGridRow);

            // Uses the row's DataContext index in Items; duplicate items resolve to the first
            // match, so a repeated item can look like a non-last row.
            bool isLastRow = dataGrid.Items.IndexOf(dataGridRow.DataContext) == dataGrid.Items.Count - 1;

            // A grid holding a single footer collection counts as footer-only and always ends
            // transparent.
            bool isOnlyFooter = dataGrid.Items.Count == 1 && dataGrid.Items[0] is ObservableCollection<DataGridFooterItem>;

            var mainWindow = Application.Current.MainWindow;

            // If row is the last one or is a footer and header is not visible, no row border should appear
            if(!isOnlyFooter && isLastRow && headerVisibility == Visibility.Collapsed) 
            {
                return new SolidColorBrush(Colors.Transparent);
            }
           
            // If the last row has a footer or it is not the last row regular border applies. If the last row does not have a footer discreet border applies
            if (!isOnlyFooter && (!isLastRow || (isLastRow && headerVisibility == Visibility.Visible)) && values[5] is DataGridRowBorder borderMode)
            {
                if (borderMode == DataGridRowBorder.Normal)
                {
                    // Resource keys are looked up on the main window; with no main window the
                    // result is null.
                    return mainWindow?.TryFindResource(BasicRow);
                }
                else if (borderMode == DataGridRowBorder.Discreet)
                {
                    return mainWindow?.TryFindResource(DiscreetRow);
                }
                else
                {
                    // Any border mode other than Normal or Discreet uses the NoneRow key.
                    return mainWindow?.TryFindResource(NoneRow);
                }
            }
          
            return new SolidColorBrush(Colors.Transparent);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
