/*
 * Central service for finding and selecting drives: it lists local, connected and cached drives,
 * tracks the active drive, and manages Bluetooth scanning, attachment and authentication. Its
 * events cover the active drive change (a can-change query, a changing event and a changed event),
 * the end of a refresh, the end of a disconnect, and changes in user authentication state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Lib.Interface {
    using System;
    using System.Collections.ObjectModel;

    using Core.Bluetooth;
    using Core.Lib.Events;

    public interface IDriveService : IAuthenticatedDriveService {
        event EventHandler ActiveDriveChanged;

        event EventHandler<ActiveDriveChangingEventArgs> ActiveDriveChanging;

        event EventHandler<CanActiveDriveChangeEventArgs> CanActiveDriveBeChanged;

        event EventHandler DisconnectFinished;

        event EventHandler<RefreshAllDrivesFinishedEventArgs> RefreshAllDrivesFinished;

        event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged;

        #region Public Properties

        IUiDrive AttachedBluetoothDrive { get; set; }

        bool LimitedNumberOfDrives { get; }

        int SelectedBluetoothDeviceIndex { get; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// ChangeActiveDrive has two forms: this one takes a drive and returns a bool, and the next
        /// takes a channel and node and returns the resulting active drive.
        /// </summary>
        bool ChangeActiveDrive(IActiveDrive drive);

        IActiveDrive ChangeActiveDrive(int channel, int drivenode);

        /// <summary>
        /// Bluetooth communication is opened and closed through methods that return a Task, so
        /// callers can await them.
        /// </summary>
        Task CloseBluetoothCommunication();

        void ResetActiveBluetoothDrive();

        void Disconnect();

        void ForceBluetoothDrivesRefresh();

        IActiveDrive GetActiveDrive();

        List<IUiDrive> GetAllConnectedDrives();

        List<IUiDrive> GetAllLocalDrives();

        /// <summary>
        /// Results are handed to the refreshDrives callback as an observable collection instead of
        /// being returned.
        /// </summary>
        void GetBluetoothDrives(Action<ObservableCollection<IBluetoothDrive>> refreshDrives, bool runInit);

        IUiDrive GetDrive(int channel, int drivenode);

        IUiDrive GetFirstDrive();

        IDeviceDrive GetOpcDrive(int channel, int drivenode);

        IUiDrive GetUiBluetoothDrive(IDeviceDrive drive);

        Task InitBluetoothCommunication();

        void ReBrowseDrive(int channel, int drivenode);

        List<IUiDrive> RefreshAllCachedDrives();
        /// <summary>
        /// userFired defaults to false.
        /// </summary>
        List<IUiDrive> RefreshAllDrives(bool userFired = false);

        bool RefreshDriveLimitStatus();

        void RestartAuthenticationIfAnotherDeviceSelected(bool clearDeviceList);

        void ScanBluetoothDevices();

        void StartActiveDrive();

        void StopActiveDrive();

        /// <summary>
        /// Takes five handlers, one for each Bluetooth event: authentication failed, authentication
        /// started, authentication ended, connection closed and scan changed.
        /// </summary>
        void SubscribeToBluetoothEvents(Action<object, EventArgs> authenticationFailedEvent,
            Action<object, BluetoothDeviceAuthenticationStartsEventArgs> authenticationStartedEvent,
            Action<object, BluetoothDeviceAuthenticationEndsEventArgs> authenticationEndedEvent,
            Action<object, EventArgs> closeConnectionEvent, Action<object, BluetoothScanChangedEventArgs> scanChangedEvent);

        #endregion Public Methods
    }
}
