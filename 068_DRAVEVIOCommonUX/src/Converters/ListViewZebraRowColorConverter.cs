/*
 * Alternates ListView row backgrounds using main window resources: even indexes get the ZebraRow
 * key and odd ones BasicRow. An item that is not inside a generated items control falls back to
 * BasicRow.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    public class ListViewZebraRowColorConverter : IMultiValueConverter
    {
        public string BasicRow { get; set; }

        public string ZebraRow { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var listViewItem = values[0] as System.Windows.Controls.ListViewItem;
            var mainWindow = System.Windows.Application.Current.MainWindow;
            var listBoxItem = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(listViewItem);
            if (listBoxItem == null)
            {
                return mainWindow?.TryFindResource(BasicRow);
            }
            int index = listBoxItem.ItemContainerGenerator.IndexFromContainer(listViewItem);

            // The index is zero-based, so rows 0, 2 and 4 use ZebraRow. An unknown container
            // returns -1, and -1 % 2 is -1 in C#, which selects BasicRow.
            if (index % 2 == 0)
            {
                return mainWindow?.TryFindResource(ZebraRow);
            }
            else
            {
                return mainWindow?.TryFindResource(BasicRow);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
