/*
 * Describes a scanned Bluetooth device as a tree node. AttachedDevices holds child devices of the
 * same interface, and HasChildren and HasAtLeastOneSelectedChild summarise those children.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Dynamic;
using Core.Lib.BaseClass;

namespace Core.Bluetooth
{
    public interface IBluetoothDrive : INotifyPropertyChanged
    {
        ObservableCollection<IBluetoothDrive> AttachedDevices { get; }

        string ConnectedStatus { get; set; }
        string Description { get; }
        string FullName { get; }

        bool HasAtLeastOneSelectedChild { get; }
        bool HasChildren { get; }

        bool IsConnected { get; set; }
        /// <summary>
        /// This is nullable, so it has a third state, null, beside true and false.
        /// </summary>
        Nullable<Boolean> IsConnectEnabled { get; set; }

        bool IsPinCodeInputVisible { get; set; }
        bool IsSelected { get; set; }
        string LocalName { get; set; }
        UInt64 MacAddress { get; set; }
        string Name { get; }
        string PinCode { get; set; }
        int Rssi { get; set; }
        int ScannedDeviceIndex { get; set; }
        ScanPanelState ScanPanelState { get; set; }
        byte SignalStrength { get; }
        string UnknownDeviceFullName { get; set; }
        string UnknownDeviceName { get; set; }

        /// <summary>
        /// Its signature matches PropertyChangedEventHandler, so an implementation can subscribe it
        /// to the PropertyChanged event of each attached device.
        /// </summary>
        void AttachedDevicePropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
    }
}
