/*
 * WPF converter that does the same lookup as the inverted converter but gives the opposite result.
 * An element shows for every tree view item except the one whose Bluetooth drive is last in the
 * TreeView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Core.Bluetooth;

namespace Core.UserControls.Converters
{
    public sealed class TreeViewItemToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A direct cast, so a null value reaches the Collapsed branch, while a value of
            // another type throws InvalidCastException.
            TreeViewItem treeViewItem = (TreeViewItem)value;
            if (treeViewItem == null)
            {
                return Visibility.Collapsed;
            }

            DependencyObject current = VisualTreeHelper.GetParent(treeViewItem);

            while (current != null && !(current is TreeView))
            {
                current = VisualTreeHelper.GetParent(current);
            }

            // With no enclosing TreeView in the visual tree, the item is hidden.
            if (current == null)
            {
                return Visibility.Collapsed;
            }

            TreeView treeView = current as TreeView;

            if (treeView != null)
            {
                treeView.ItemContainerGenerator.IndexFromContainer(treeViewItem);
                List<BluetoothDrive> source = ((IEnumerable)treeView.ItemsSource).OfType<BluetoothDrive>().ToList();

                BluetoothDrive btDrive = treeViewItem?.DataContext as BluetoothDrive;
                BluetoothDrive firstDrive = source.FirstOrDefault(t => t.MacAddress == btDrive.MacAddress);
                // With drives A, B and C in ItemsSource and three Items, C has index 2, which
                // equals Count - 1, so C is hidden while A and B are shown.
                if (source.IndexOf(firstDrive) == treeView.Items.Count - 1)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
