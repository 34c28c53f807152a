/*
 * View model contract for Bluetooth drives in navigation. It scans for, lists and selects devices
 * and checks connectivity. It raises events when devices are loaded, when a drive connects and
 * when scanning changes. ShowBluetoothDevice takes a flag for clearing the PIN code.
 */
using Core.Bluetooth;
using Core.Lib.Interface;
using System;
using System.Collections.ObjectModel;

namespace Core.Modules.DriveNavigation.ViewModel
{
  public interface IBluetoothDriveNavigationViewModel
  {
    event EventHandler BluetoothDevicesLoadedEventHandler;

    event EventHandler<ConnectedBluetoothDriveEventArgs> BluetoothDriveIsConnectedEventHandler;

    event EventHandler<BluetoothScanChangedEventArgs> BluetoothScanOngoingEventHandler;

    bool AreBluetoothDevicesLoaded { get; }

    ObservableCollection<IBluetoothDrive> BluetoothDevices { get; set; }

    IBluetoothDrive CurrentlySelectedPanelBusDevice { get; }

    bool IsBluetoothConnection { get; }

    void CancelBluetoothScan(IBluetoothDrive drive);

    void CheckBluetoothConnectivityStatus();

    void ScanBluetoothDevices(IBluetoothDrive drive);

    void SelectBluetoothPanelBusDevice(IBluetoothDrive drive);

    void ShowBluetoothDevice(IBluetoothDrive drive, bool clearPinCode);
  }
}
