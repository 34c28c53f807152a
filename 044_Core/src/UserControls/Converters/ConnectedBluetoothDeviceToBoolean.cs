/*
 * Returns Visible only when the bound value is an ObservableCollection of IBluetoothDrive holding
 * exactly one drive whose IsConnected is true; any other value, count or connection state gives
 * Collapsed.
 */
using Core.Bluetooth;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Core.UserControls.Converters {
    public class ConnectedBluetoothDeviceToBoolean : IValueConverter {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            ObservableCollection<IBluetoothDrive>? collection = value as ObservableCollection<IBluetoothDrive>;
            
            // With a null collection, Count becomes null, which does not equal 1, so null, empty
            // and multi-drive lists all fall through to Collapsed.
            if (collection?.Count == 1) {
                if(collection is not null && collection[0].IsConnected) {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }

        #endregion
    }
}
