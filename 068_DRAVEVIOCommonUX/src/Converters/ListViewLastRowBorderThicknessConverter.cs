/*
 * Gives a ListView row a 1-unit bottom border. It returns zero thickness when the row's item is
 * the last in the ListView's Items and the header visibility in value 6 is Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    public class ListViewLastRowBorderThicknessConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var listViewItem = values[0] as ListViewItem;
            var listView = values[1] as ListView;
            var headerVisibility = (Visibility)values[6];
            var listViewItemPresenterParent = ItemsControl.ItemsControlFromItemContainer(listViewItem);

            // The last row is found by the first index of the item's DataContext in Items, so a
            // repeated object's later copy does not count as last. An empty list makes -1 equal
            // Count minus one.
            bool isLastRow = listView.Items.IndexOf(listViewItem.DataContext) == listView.Items.Count - 1;

            // If row is the last one and the header is collapsed, no row border should appear
            if (isLastRow && headerVisibility == Visibility.Collapsed)
            {
                return new Thickness(0, 0, 0, 0);
            }
            else
            {
                return new Thickness(0, 0, 0, 1);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
