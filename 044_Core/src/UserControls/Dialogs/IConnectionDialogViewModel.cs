using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Core.UserControls.Dialogs
{
    /// <summary>
    ///     Interface for the view model of the connection dialog.
    /// </summary>
    public interface IConnectionDialogViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        ///     True is bluetooth communication is enabled.
        /// </summary>
        bool BluetoothCommunicationEnabled { get; set; }

        /// <summary>
        ///     Label for the bluetooth communication option.
        /// </summary>
        string BluetoothCommunicationEnabledContent { get; set; }

        /// <summary>
        ///     List of available bluetooh drives.
        /// </summary>
        ObservableCollection<Bluetooth.IBluetoothDrive> BluetoothDevices { get; }

        /// <summary>
        ///     Command that cancels all running Bluetooth device scans.
        /// </summary>
        Microsoft.Practices.Prism.Commands.DelegateCommand<object> CancelBluetoothScanCommand { get; }

        /// <summary>
        ///     List of com port ids.
        /// </summary>
        List<Modules.HelpAbout.ViewModel.ComPortId> ComPorts { get; }

        /// <summary>
        ///     True if DDCS communication is enabled.
        /// </summary>
        bool DdcsCommunicationEnabled { get; set; }

        /// <summary>
        ///     Label for the DDCS communication option.
        /// </summary>
        string DdcsCommunicationEnabledContent { get; set; }

        /// <summary>
        ///     Button label for demo button.
        /// </summary>
        string DemoButtonContent { get; set; }

        /// <summary>
        ///     Visibility of combox used to select communication port type.
        /// </summary>
        Visibility EntryVisibility { get; }

        /// <summary>
        ///     Visibility parameter used to change EntryVisibility
        /// </summary>
        System.Windows.Visibility EntryAboutVisibility { get; set; }

        /// <summary>
        /// Visibility of the Bluetooth connection entry in the dialog.
        /// </summary>
        Visibility EntryBluetoothVisibility { get; set; }

        /// <summary>
        /// Visibility of the COM port connection entry in the dialog.
        /// </summary>
        Visibility EntryComVisibility { get; set; }

        /// <summary>
        /// Visibility bound to elements shown only in the Pro variant; it has no setter, so the
        /// view model alone decides it.
        /// </summary>
        Visibility ProVisibility { get; }

        /// <summary>
        ///     True if Ethernet communication is enabled.
        /// </summary>
        bool EthernetCommunicationEnabled { get; set; }

        /// <summary>
        ///     Label for the Ethernet communication option.
        /// </summary>
        string EthernetCommunicationEnabledContent { get; set; }

        /// <summary>
        ///     Button label for the ethenet configuration button.
        /// </summary>
        string EthernetConfigButtonContent { get; set; }

        /// <summary>
        ///     True if Bluetooth devices are beeing scanned.
        /// </summary>
        bool IsBluetoothRescanning { get; }

        /// <summary>
        ///     Sets if connect button is enabled.
        /// </summary>
        bool IsConnectEnabled { get; }

        /// <summary>
        ///     True if the offline button is enabled.
        /// </summary>
        bool IsOfflineEnabled { get; }

        /// <summary>
        ///     Button label for the offline button.
        /// </summary>
        string OfflineButtonContent { get; set; }

        /// <summary>
        ///     Button label for the online button.
        /// </summary>
        string OnlineButtonContent { get; set; }

        /// <summary>
        ///     Command to refresh the device list
        /// </summary>
        Microsoft.Practices.Prism.Commands.DelegateCommand RefreshBluetoothDeviceListCommand { get; }

        /// <summary>
        ///     Command to start a program that sets the predefined values for the established communication
        /// </summary>
        Microsoft.Practices.Prism.Commands.DelegateCommand<object> RunConfiguratorCommand { get; }

        /// <summary>
        ///     Command to scan for Bluetooth devices.
        /// </summary>
        Microsoft.Practices.Prism.Commands.DelegateCommand<object> ScanBluetoothDevicesCommand { get; }

        /// <summary>
        /// Command that selects a Bluetooth panel bus device; the parameter is untyped, so the
        /// handler must cast it to the expected device type.
        /// </summary>
        Microsoft.Practices.Prism.Commands.DelegateCommand<object> SelectBluetoothPanelBusDeviceCommand { get; }

        /// <summary>
        ///     The current selection.
        /// </summary>
        Modules.HelpAbout.ViewModel.ComPortId SelectedPort { get; set; }

        /// <summary>
        ///     Command to show the fielbus info dialog.
        /// </summary>
        Microsoft.Practices.Prism.Commands.DelegateCommand<object> ShowBluetoothDeviceCommand { get; }

        /// <summary>
        ///     Command to show the bluetooth product info dialog.
        /// </summary>
        Microsoft.Practices.Prism.Commands.DelegateCommand ShowBluetoothInfoCommand { get; }

        /// <summary>
        ///     True if USB communication is enabled.
        /// </summary>
        bool UsbCommunicationEnabled { get; set; }

        /// <summary>
        ///     Label for the USB communication option.
        /// </summary>
        string UsbCommunicationEnabledContent { get; set; }

        /// <summary>
        ///     Label for the virtual device option.
        /// </summary>
        string VirtualCommunicationEnabledContent { get; set; }

        /// <summary>
        ///     True if virtual drives communication is enabled.
        /// </summary>
        bool VirtualDrivesCommunicationEnabled { get; set; }


        /// <summary>
        ///     Checks and possibly tries to turn on bluetooth adapter and turn off windows power
        ///     management that can turn off bluetooth adapter. Show appropriate messages.
        /// </summary>
        /// <returns>True if windows power managment is set, and false othervise.</returns>
        bool CheckBluetoothConnectivityStatus(bool bluetoothEnabled);


        /// <summary>
        ///     Initializes view model by using specific version
        /// </summary>
        /// <param name="version">Drive version information</param>
        void Initialize(DriveUserVersion version);


        /// <summary>
        ///     Notifies that current connection has been selected.
        /// </summary>
        void NotifyConnectionIsEnabled();
    }
}
