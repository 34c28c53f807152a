using Core.Bluetooth;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Core.UserControls.Converters {
    /// <summary>
    /// Converter is returning the <see cref="Visibility.Collapsed"/> if the collection of connected drives
    /// is missing or not empty, otherwise <see cref="Visibility.Visible"/>.
    /// </summary>
    public class BluetoothDeviceToVisibilityConverter : IValueConverter {

        #region Methods

        /// <summary>
        /// Shows the element only for an existing but empty collection; null or any other type
        /// collapses, as does one or more drives.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var conectedDevices = value as ObservableCollection<IBluetoothDrive>;
            if (conectedDevices is null) {
                return Visibility.Collapsed;
            }
            else if (conectedDevices.Count > 0) {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Returns the visibility unchanged rather than rebuilding a collection.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }

        #endregion
    }
}
