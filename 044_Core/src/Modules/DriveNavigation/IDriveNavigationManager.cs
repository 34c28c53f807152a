/*
 * Manages the drives shown in navigation. It loads them from the OPC server, from files and over
 * Bluetooth, refreshes and re-browses them, tracks the active drive by channel and drive node, and
 * forwards activation requests for named drive items. Disconnected and ConnectedDrivesRefreshed
 * report changes to listeners.
 */
using Core.Bluetooth;
using Core.Events;
using Core.Lib.Interface;
using System;
using System.Collections.ObjectModel;

namespace Core.Modules.DriveNavigation
{
  public interface IDriveNavigationManager
  {
    event EventHandler ConnectedDrivesRefreshed;

    event EventHandler Disconnected;

    IDriveNavigationDrive? AttachedBluetoothDrive { get; set; }

    bool CanDriveRefreshStart { get; }

    ObservableCollection<IDriveNavigationDrive> Drives { get; set; }

    ObservableCollection<IDriveNavigationDrive> FileDrives { get; set; }

    void AddItemToDrive(string driveItemName, int channel, int drivenode);

    void CloseConnectedDrive();

    IDriveNavigationDrive ConvertBluetoothDriveToDriveNavigationDrive(IDeviceDrive bluetoothDrive);

    void Disconnect();

    /// <summary>
    /// Declared here directly, because the interface does not derive from IDisposable.
    /// </summary>
    void Dispose();

    void FireActivationRequest(int channel, int drivenode, string driveidentifier, string driveItemName);

    void FireActivationRequestOnBluetoothDrive(int channel, int drivenode, string driveName, string driveItemName);

    void ForceBluetoothDrivesRefresh();

    void LoadBluetoothDrives(Action<ObservableCollection<IBluetoothDrive>> refreshDrives, bool runInit);

    void LoadDrivesFromOpcServer();

    void ReBrowseDrive(int channel, int drivenode);

    void ReBrowseNetwork();

    void ReconnecNetwork(ReconnectNetworkEventArgs e);

    /// <summary>
    /// userFired defaults to false; the two-argument overload also says whether Fb14 scanning is
    /// skipped.
    /// </summary>
    void RefreshConnectedDrives(bool userFired = false);

    void RefreshConnectedDrives(bool userFired, bool skipFb14Scanning);

    void RefreshConnectedDrivesAfterReBrowse();

    void RegisterReBrowseNetwork(Action callback);

    /// <summary>
    /// Returns a bool, so a change request can be refused.
    /// </summary>
    bool RequestDriveChange(IDriveNavigationDrive drive);

    void SetRemoteModeOnBluetoothDrive();

    void SubscribeToBluetoothEvents(Action<object, EventArgs> authenticationFailureEvent,
        Action<object, BluetoothDeviceAuthenticationStartsEventArgs> authenticationStartedEvent,
        Action<object, BluetoothDeviceAuthenticationEndsEventArgs> authenticationEndedEvent);

    void UpdateActiveDrive(int channel, int drivenode);

    void UpdatedNextDriveStatus();
  }
}
