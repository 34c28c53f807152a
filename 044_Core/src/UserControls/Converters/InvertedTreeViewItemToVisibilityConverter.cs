/*
 * WPF converter that shows an element only for the tree view item whose Bluetooth drive is the
 * last entry of its TreeView. It climbs the visual tree from the item to the enclosing TreeView.
 * It then finds the item's drive by MAC address in the view's ItemsSource and compares that
 * position with the last index of the view's Items.
 */
using Core.Bluetooth;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Core.UserControls.Converters
{
    public sealed class InvertedTreeViewItemToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TreeViewItem treeViewItem = value as TreeViewItem;
            if (treeViewItem == null)
            {
                return Visibility.Collapsed;
            }

            DependencyObject current = VisualTreeHelper.GetParent(treeViewItem);

            // Climbs parents until it reaches a TreeView or the root; a null result means the item
            // is not hosted inside a tree view.
            while (current != null && !(current is TreeView))
            {
                current = VisualTreeHelper.GetParent(current);
            }

            TreeView treeView = current as TreeView;

            if (treeView != null)
            {
                treeView.ItemContainerGenerator.IndexFromContainer(treeViewItem);
                List<BluetoothDrive> source = ((IEnumerable)treeView.ItemsSource).OfType<BluetoothDrive>().ToList();

                BluetoothDrive btDrive = treeViewItem.DataContext as BluetoothDrive;
                // Matches on MacAddress, so the first drive with that address decides the
                // position; with three drives, index 2 equals Items.Count - 1 and gives Visible.
                BluetoothDrive firstDrive = source.FirstOrDefault(t => t.MacAddress == btDrive.MacAddress);
                if (source.IndexOf(firstDrive) == treeView.Items.Count - 1)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }

            return Visibility.Collapsed;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
