/*
 * Shows a 1-based row number for a list item by asking the owning ListView for the item's
 * container index; ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EthernetScannerTool
{
    [ValueConversion(typeof(ListViewItem), typeof(string))]
    public class NumberingConverter : IValueConverter
    {
        #region Public Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ListViewItem item = (ListViewItem)value;
            ListView listView = ItemsControl.ItemsControlFromItemContainer(item) as ListView;

            // IndexFromContainer returns -1 for a container it does not know, which displays as
            // "0".
            int index = listView.ItemContainerGenerator.IndexFromContainer(item) + 1;

            return index.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
