using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Utils;
using Core.Utils.Interfaces;
using log4net;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Services
{
    public class DriveService : IDriveService, IAuthenticatedDriveService
    {
        /// <summary>
        ///     True if the certificate error message has already been shown.
        /// </summary>
        internal bool isCertificateErrorMessageShown;

        /// <summary>
        ///     True if the HTTPS error message has already been shown.
        /// </summary>
        internal bool isHttpsErrorMessageShown;

        /// <summary>
        ///     Stores the type of drive to be removed.
        /// </summary>
        internal RemoveDriveType removeDriveType;

        private readonly IActiveDriveService _activeDriveService;
        private readonly IBluetoothConnection _bluetoothConnection;
        private readonly ICertificateManager _certificateManager;
        private readonly IDriveCache _driveCache;
        private readonly IEventAggregator _eventAggregator;   
        private readonly ITLSVersionCheck _tlsVersionCheck;
        private static readonly ILog Log = LogManager.GetLogger(typeof(DriveService));

        //Bluetooth events
        private Action<object, BluetoothDeviceAuthenticationEndsEventArgs> _authenticationEndedEvent;
        private Action<object, EventArgs> _authenticationFailedEvent;
        private Action<object, BluetoothDeviceAuthenticationStartsEventArgs> _authenticationStartedEvent;
        private Action<object, EventArgs> _closeConnectionEvent;
        private IServer _server;
        public event EventHandler ActiveDriveChanged;
        public event EventHandler<ActiveDriveChangingEventArgs> ActiveDriveChanging;
        public event EventHandler<CanActiveDriveChangeEventArgs> CanActiveDriveBeChanged;
        public event EventHandler DisconnectFinished;
        public event EventHandler<RefreshAllDrivesFinishedEventArgs> RefreshAllDrivesFinished;
        public event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged;
        private Action<object, BluetoothScanChangedEventArgs> _scanChangedEvent;

        #region Construction
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="server">IServer</param>
        /// <param name="activeDriveService">IActiveDriveService</param>
        /// <param name="eventAggregator">IEventAggregator</param>
        /// <param name="tLSVersionCheck">ITLSVersionCheck</param>
        /// <param name="certificateManager">ICertificateManager</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveService(IServer server, IActiveDriveService activeDriveService, IEventAggregator eventAggregator, ITLSVersionCheck tLSVersionCheck, ICertificateManager certificateManager, IBluetoothConnection bluetoothConnection)
        {
            // Empty handlers make these events non-null from the start.
            DisconnectFinished += (sender, args) => { };
            RefreshAllDrivesFinished += (sender, args) => { };
            _server = server;
            _activeDriveService = activeDriveService;

            if (_activeDriveService != null)
            {
                // This forwards with null event args, so ActiveDriveChanged subscribers must not
                // dereference the args.
                _activeDriveService.ActiveDriveChangedEvent += (a, b) =>
                {
                    ActiveDriveChanged?.Invoke(this, null);
                };
            }

            _tlsVersionCheck = tLSVersionCheck;
            _certificateManager = certificateManager;
            _eventAggregator = eventAggregator;
            _bluetoothConnection = bluetoothConnection;

            if (_bluetoothConnection != null)
            {
                _bluetoothConnection.ActiveDriveRemovedEvent += (sender, e) =>
                {
                    ResetActiveBluetoothDrive();
                };
            }

            // The cache is owned by this service and is never injected, so only this class flushes
            // or refills it.
            _driveCache = new DriveCache();
        }
        #endregion

        #region Properties

        /// <summary>
        ///     The <see cref="IUiDrive" /> associated with the AttachedBluetoothDrive
        /// </summary>
        public IUiDrive AttachedBluetoothDrive { get; set; }

        /// <summary>
        ///     Return True if any drive with authentication enabled on the list of drives is connected
        /// </summary>
        public bool IsAnyAuthenticationEnabledDriveConnected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This reads the server and the Bluetooth drive and rebuilds the cache, including
                // the filters, each time it is called. It is not a cheap property.
                var drives = GetAllDrivesWithAuthenticationEnabled();
                var drive = drives?.FirstOrDefault(item => item.IsConnected);
                return drive != null;
            }
        }

        /// <summary>
        ///     Return True if any drive with authentication enabled on the list of drives is connected and authenticated
        /// </summary>
        public bool IsAnyConnectedAuthenticationEnabledDriveAuthenticated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var drives = GetAllDrivesWithAuthenticationEnabled();
                // Only authentication is checked here. The drives come from the connected list, so
                // connection is implied.
                var drive = drives?.FirstOrDefault(item => item.IsUserAuthenticated);
                return drive != null;
            }
        }

        /// <summary>
        ///     Return True if any drive on the list of drives is connected and authenticated
        /// </summary>
        public bool IsAnyConnectedDriveAuthenticated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var drives = GetAllConnectedDrives();
                var drive = drives?.FirstOrDefault(item => item.IsUserAuthenticated);
                return drive != null;
            }
        }

        /// <summary>
        ///     Flag that describes whether the user is allowed to connect more than two drives.
        /// </summary>
        public bool LimitedNumberOfDrives { get; set; }

        /// <summary>
        ///     Action for refreshing the Bluetooth device list.
        /// </summary>
        public Action<ObservableCollection<IBluetoothDrive>> RefreshDrives { get; set; }

        /// <summary>
        ///     Return the selected device index from the combo box.
        /// </summary>
        public int SelectedBluetoothDeviceIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This throws when the service was built without a Bluetooth connection.
                return _bluetoothConnection.SelectedBluetoothDeviceIndex;
            }
        }

        #endregion Properties

        #region Public methods

        /// <summary>
        ///     Return the type of connnection for the drive.
        /// </summary>
        /// <param name="drive">
        ///     The drive for which to determine its connection type.
        /// </param>
        /// <returns>
        ///     The <see cref="DriveConnectionType" /> corresponds to the connection type: Bluetooth, Network or Unknown.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DriveConnectionType GetDriveConnectionType(IUiDrive drive)
        {
            // ChannelAddress is expected to look like "x:Bluetooth...". Only the second
            // colon-separated part is compared. For example, "ch:Bluetooth" gives Bluetooth,
            // "ch:TCP" gives Network, and an address with no colon gives Unknown.
            if (drive != null && drive.IsConnected && !String.IsNullOrEmpty(drive.DriveProperties?.ChannelAddress))
            {
                var strings = drive.DriveProperties.ChannelAddress.Split(':');

                if (strings != null && strings.Length > 1)
                {
                    if (String.Equals(strings[1], Resources.Bluetooth))
                    {
                        return DriveConnectionType.Bluetooth;
                    }

                    // Any second part other than the Bluetooth resource counts as Network.
                    return DriveConnectionType.Network;
                }
            }

            return DriveConnectionType.Unknown;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangeActiveDrive(IActiveDrive drive)
        {
            if (drive != null)
            {
                // check whether the current drive can be changed
                if (CanActiveDriveBeChanged != null)
                {
                    // Handlers can veto the change by clearing CanDriveBeChanged. With no
                    // subscribers the change is always allowed.
                    var args = new CanActiveDriveChangeEventArgs(GetActiveDrive());

                    CanActiveDriveBeChanged(this, args);

                    if (!args.CanDriveBeChanged)
                    {
                        return false;
                    }
                }

                // Listeners see the old and new drive before the assignment, while GetActiveDrive
                // still returns the previous one.
                RaiseActiveDriveChanging(drive);
                _activeDriveService.ActiveDrive = drive;
                return true;
            }

            return false;
        }

        /// <summary>
        ///     The central ChangeActiveDrive. All others call this one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IActiveDrive ChangeActiveDrive(int channel, int drivenode)
        {
            var drive = GetDrive(channel, drivenode) as IActiveDrive;
            ChangeActiveDrive(drive);
            // This returns the current active drive whether or not the change happened, so a
            // vetoed change or an unknown channel and drive node gives back the previous drive.
            return _activeDriveService.ActiveDrive;
        }


        /// <summary>
        ///     Closes the comminication for the bluetooth drives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task CloseBluetoothCommunication()
        {
            await _bluetoothConnection.CloseCommunication();
        }

        /// <summary>
        ///     Disconnect all drives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Disconnect()
        {
            try
            {
                _server.Disconnect();
                // The limit flag is re-read after disconnecting, because the server may reset it.
                LimitedNumberOfDrives = _server.LimitedNumberOfDrives;

                _driveCache.Flush();
            }
            finally
            {
                // This runs in finally, so DisconnectFinished is always raised, even when
                // Disconnect on the server throws.
                DisconnectFinished?.Invoke(this, EventArgs.Empty);
            }
        }


        /// <summary>
        ///     Forces the bluetooth device list to be refreshed and repainted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceBluetoothDrivesRefresh()
        {
            RefreshDrives?.Invoke(_bluetoothConnection.BluetoothDevices);
        }

        /// <summary>
        ///     Return the active drive.
        /// </summary>
        /// <returns>
        ///     The <see cref="IActiveDrive" /> active drive.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IActiveDrive GetActiveDrive()
        {
            return _activeDriveService.ActiveDrive;
        }

        /// <summary>
        ///     Get a list of all drives that are connected and authenticated from the driver.
        /// </summary>
        /// <param name="levels">The authentication levels for which to filter.</param>
        /// <returns>
        ///     A <see cref="List{IUiDrive}" /> of connected and authenticated OPC Drives filtered by the given authentication
        ///     levels.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IUiDrive> GetAllAuthenticatedDrivesWithUserAccessLevels(AuthenticationUserAccessLevel[] levels)
        {
            // A null levels array throws here.
            return new List<IUiDrive>(GetAllConnectedAndAuthenticatedDrives().FindAll(authenticatedDrive => levels.Contains(authenticatedDrive.UserAuthenticationAccessLevel)));
        }

        /// <summary>
        ///     Gets a <see cref="List{IUiDrive}" /> of drives that are connected and authenticated.
        /// </summary>
        /// <returns>A <see cref="List{IUiDrive}" /> of drives that are connected and authenticated.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IUiDrive> GetAllConnectedAndAuthenticatedDrives()
        {
            return new List<IUiDrive>(GetAllConnectedDrives().FindAll(drive => drive.IsUserAuthenticated));
        }

        /// <summary>
        ///     Gets a <see cref="List{IUiDrive}" /> of connected drives.
        /// </summary>
        /// <returns>A <see cref="List{IUiDrive}" /> of connected drives.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IUiDrive> GetAllConnectedDrives()
        {
            // The Bluetooth drive is not part of the server list, so it is appended here. This is
            // the only path that adds it to the connected drives.
            IDeviceDrive activeBluetoothDrive = _bluetoothConnection.ActiveDrive;
            IList<IDeviceDrive> drives = _server.GetDrives();

            if (activeBluetoothDrive != null)
            {
                // A null server list is replaced only when a Bluetooth drive must be added. With
                // no Bluetooth drive, null is passed through and the existing cache is returned.
                if (drives == null)
                {
                    drives = new List<IDeviceDrive>();
                }

                // The drive is added to the list the server returned. If the server hands out its
                // own list instead of a copy, this also changes that list.
                drives.Add(activeBluetoothDrive);
            }

            return GetUiDrivesFromIDeviceDrives(drives);
        }

        /// <summary>
        ///     Gets a <see cref="List{IUiDrive}" /> of drives that have user authentication enabled.
        /// </summary>
        /// <returns>A <see cref="List{T}" /> of drives that have user authentication enabled.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IUiDrive> GetAllDrivesWithAuthenticationEnabled()
        {
            List<IUiDrive> connectedDrives = GetAllConnectedDrives();

            // The loop runs backwards so RemoveAt does not shift elements that have not been
            // checked yet.
            for (int i = connectedDrives.Count - 1; i >= 0; i--)
            {
                var userAuthenticationFeatureImplemented = connectedDrives[i].IsUserAuthenticationFeatureImplemented;
                // A null feature flag is treated the same as false, so drives that have not
                // reported the flag yet are excluded.
                if (userAuthenticationFeatureImplemented == null
                    || userAuthenticationFeatureImplemented.Value == false
                    || !connectedDrives[i].UserAuthenticationFeatureEnabled.IsEnabled())
                {
                    connectedDrives.RemoveAt(i);
                }
            }

            return connectedDrives;
        }

        /// <summary>
        /// Gets a <see cref="List{IUiDrive}"/> of Local drives.
        /// </summary>
        /// <returns>A <see cref="List{IUiDrive}"/> of Local drives.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IUiDrive> GetAllLocalDrives()
        {
            return GetAllConnectedDrives().Where(x => x.IsLocal).ToList();
        }

        /// <summary>
        ///     Populate the list of all Bluetooth devices.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetBluetoothDrives(Action<ObservableCollection<IBluetoothDrive>> refreshDrives, bool runInit)
        {
            if (runInit)
            {
                _bluetoothConnection.Init();
            }

            RefreshDrives = refreshDrives;

            // Each call adds one more handler and none is ever removed, so repeated calls call
            // RefreshDrives several times for each change.
            _bluetoothConnection.PropertyChanged += (a, b) =>
            {
                if (String.Equals(b?.PropertyName, "BluetoothDevices", StringComparison.OrdinalIgnoreCase))
                {
                    // RefreshDrives is read when the event fires, so it picks up the latest value
                    // assigned. Setting it to null afterwards makes this call throw.
                    RefreshDrives(_bluetoothConnection.BluetoothDevices);
                }
            };
        }

        /// <summary>
        ///     Gets a <see cref="IUiDrive" /> object.
        /// </summary>
        /// <param name="channel">An <see cref="int" />.</param>
        /// <param name="drivenode">An <see cref="int" />.</param>
        /// <returns>
        ///     A <see cref="IUiDrive" />.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IUiDrive GetDrive(int channel, int drivenode)
        {
            IDeviceDrive drive;

            // first test in drive cache for performance improvement.
            if (_driveCache.IsDriveInCache(channel, drivenode))
            {
                return _driveCache.GetDriveFromCache(channel, drivenode);
            }

            drive = (IDeviceDrive) _server.GetDrive(channel, drivenode);

            if (drive != null)
            {
                _driveCache.AddDriveToCache(drive);
                // The drive is read back from the cache rather than returned directly, so callers
                // always get the cached UI wrapper for that channel and drive node.
                return _driveCache.GetDriveFromCache(drive.Channel, drive.DriveNode);
            }

            return null;
        }

        /// <summary>
        ///     Gets the first cached drive, otherwise the first connected drive, and returns it. If there are no drives
        ///     null is returned.
        /// </summary>
        /// <returns>IUiDrive</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IUiDrive GetFirstDrive()
        {
            List<IUiDrive> drives;
            // immediate after OPSERVER connection driver return "Only, DRIVE (MEMOBRO) has been found".
            // discovery process in OPC driver is asynchronous and is not yet finish to browse connected Ethernet drive.
            // we use cache offline in first for performance issue
            drives = _driveCache.GetCachedDrives();

            if (drives.Count > 0)
            {
                return drives[0];
            }

            drives = GetAllConnectedDrives();

            if (drives.Count > 0)
            {
                return drives[0];
            }

            return null;
        }

        /// <summary>
        ///     Gets a <see cref="IDeviceDrive" /> object.
        /// </summary>
        /// <param name="channel">An <see cref="int" />.</param>
        /// <param name="drivenode">An <see cref="int" />.</param>
        /// <returns>
        ///     A <see cref="IDeviceDrive" />.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDeviceDrive GetOpcDrive(int channel, int drivenode)
        {
            return (IDeviceDrive) _server.GetDrive(channel, drivenode);
        }

        /// <summary>
        ///     Return the UI drive based on OPC Bluetooth Drive
        /// </summary>
        /// <param name="drive">OPC Drive</param>
        /// <returns>
        ///     The UI drive
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IUiDrive GetUiBluetoothDrive(IDeviceDrive drive)
        {
            var uiDrive = new Drive(drive);
            AttachedBluetoothDrive = uiDrive;

            // The limit status decides whether the Bluetooth drive becomes active. In that case
            // the service switches _server to the Bluetooth server, and every later server call
            // then targets it.
            if (RefreshDriveLimitStatus())
            {
                // A null value is assigned when the Drive does not implement IActiveDrive.
                _activeDriveService.ActiveDrive = AttachedBluetoothDrive as IActiveDrive;
                _server = _bluetoothConnection.ServerInstance;
            }

            return uiDrive;
        }

        /// <summary>
        ///     Init the bluetooth communication.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task InitBluetoothCommunication()
        {
            await _bluetoothConnection.Init();
        }

        /// <summary>
        ///     This method closes the channel if it is still open. Otherwise it is going to doesnt exist warning. Then Connect
        ///     method is called and channel will be reopened.
        ///     It is asumed that already connected drive will be reconnected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReBrowseDrive(int channel, int drivenode)
        {
            try
            {
                // This cast only succeeds for the OPC server wrapper. With a Bluetooth server, or
                // on any failure, nothing happens because every exception is swallowed.
                var opcServer = (Core.Modules.OpcServer.Wrapper.OpcServer)_server;
                opcServer.ReBrowseDrive((IDeviceDrive)opcServer.GetDrive(channel, drivenode));
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        ///     Refresh Cached drives.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IUiDrive> RefreshAllCachedDrives()
        {
            var drives = _server.GetCachedDrives();
            UnSubscribeToEvents(drives);
            // The flush is followed by a rebuild from the server's cached drives, so the cache
            // ends up holding only those drives.
            _driveCache?.Flush();
            
            return GetUiDrivesFromIDeviceDrives(drives);
        }

        /// <summary>
        ///     Refresh all connected and not connected drives.
        /// </summary>
        /// <returns>List of all connected drives</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IUiDrive> RefreshAllDrives(bool userFired = false)
        {
            try
            {
                // The flags are cleared first so that the filters in GetUiDrivesFromIDeviceDrives
                // can report certificate and removal problems again for this refresh.
                isCertificateErrorMessageShown = false;
                InstanceContainer.IsSelfSignedCertificateErrorMessageShown = false;
                removeDriveType = RemoveDriveType.None;

                var drives = _server.GetDrives();
                // Handlers are detached from the drive objects that existed before the reconnect.
                // Once ReconnectDrives runs, those objects may no longer be returned, and their
                // subscriptions could not be removed later.
                UnSubscribeToEvents(drives);

                _server.ReconnectDrives(userFired);
                // The active drive is cleared before the cache is flushed, so no caller keeps a
                // drive object that is about to be replaced.
                ResetActiveDrive();

                _driveCache?.Flush();
            
                // The drive list is read a second time because the reconnect may have changed
                // which drives the server reports.
                drives = _server.GetDrives();
                return GetUiDrivesFromIDeviceDrives(drives);
            }
            finally
            {
                // This runs in finally, so listeners are told the refresh finished even when the
                // server throws. The exception still propagates.
                RefreshAllDrivesFinished?.Invoke(this, new RefreshAllDrivesFinishedEventArgs(userFired));                
            }
        }

        /// <summary>
        ///     Refresh the limit status if the bluetooth connection exists.
        /// </summary>
        /// <returns>True when the limit is reached, otherwise false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RefreshDriveLimitStatus()
        {
            // With no active Bluetooth drive, the last value read from the network server is used.
            if (_bluetoothConnection.ActiveDrive == null)
            {
                return LimitedNumberOfDrives;
            }

            return _bluetoothConnection.ServerInstance.LimitedNumberOfDrives;
        }

        /// <summary>
        ///     Set active drive to null
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetActiveDrive()
        {
            _activeDriveService.ActiveDrive = null;
        }

        /// <summary>
        ///     Restarts the authentication when selected drive changes in the combo box.
        /// </summary>
        /// <param name="clearDeviceList">Bool flag indicating whether the list needs to be cleared.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestartAuthenticationIfAnotherDeviceSelected(bool clearDeviceList)
        {
            // This runs in the background and nothing waits for it, so an exception there is not
            // seen by the caller.
            Task.Run(() => _bluetoothConnection?.RestartAuthenticationIfAnotherDeviceSelected(clearDeviceList));
        }

        /// <summary>
        ///     Scans for the bluetooth enabled devices in the range of the PC.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void ScanBluetoothDevices()
        {
            BluetoothConnectionStatus connectionStatus = _bluetoothConnection.ConnectionStatus;
            
            switch (connectionStatus)
            {
                // While any connection or authentication is in progress or complete, a new scan is
                // replaced by restarting authentication with the device list cleared.
                case BluetoothConnectionStatus.Connecting:
                case BluetoothConnectionStatus.Connected:
                case BluetoothConnectionStatus.Authenticating:
                case BluetoothConnectionStatus.Authenticated:
                    RestartAuthenticationIfAnotherDeviceSelected(true);
                    break;
                
                // A new scan is only started when nothing is connected. Any status not listed here
                // is ignored.
                case BluetoothConnectionStatus.NotConnected:
                    try
                    {
                        await _bluetoothConnection.Scan();
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Bluetooth scan failed.", ex);
                    }
                    break;
            }
        }

        /// <summary>
        /// Start Active Drive immediately to get IO Readings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartActiveDrive()
        {
           _activeDriveService.Start();
        }

        /// <summary>
        /// Stop the Background Thread,whie closing Tool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopActiveDrive()
        {
            // This shuts down the server currently in use, which after a Bluetooth attach is the
            // Bluetooth server instance.
            _server.ShutDown();
        }
        /// <summary>
        ///     Setsthe active bluetooth drive to null on removal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetActiveBluetoothDrive()
        {
            AttachedBluetoothDrive = null;
        }

        /// <summary>
        ///     Subscribes to bluetooth events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SubscribeToBluetoothEvents(
            Action<object, EventArgs> authenticationFailedEvent,
            Action<object, BluetoothDeviceAuthenticationStartsEventArgs> authenticationStartedEvent,
            Action<object, BluetoothDeviceAuthenticationEndsEventArgs> authenticationEndedEvent,
            Action<object, EventArgs> closeConnectionEvent,
            Action<object, BluetoothScanChangedEventArgs> scanChangedEvent)
        {
            // The handlers call through fields rather than through the parameters, so a later call
            // replaces the callbacks. Each call still adds another set of forwarding handlers, so
            // each event reaches the current callback once per call.
            _bluetoothConnection.FailedAuthenticationEventHandler += (sender, e) =>
            {
                _authenticationFailedEvent?.Invoke(sender, e);
            };

            _bluetoothConnection.AuthenticationStartedEvent += (sender, e) =>
            {
                _authenticationStartedEvent?.Invoke(sender, e);
            };

            _bluetoothConnection.AuthenticationEndedEvent += (sender, e) =>
            {
                _authenticationEndedEvent?.Invoke(sender, e);
            };

            _bluetoothConnection.ConnectionClosedEventHandler += (sender, e) =>
            {
                _closeConnectionEvent?.Invoke(sender, e);
            };

            _bluetoothConnection.ScanStartedEventHandler += (sender, e) =>
            {
                _scanChangedEvent?.Invoke(sender, new BluetoothScanChangedEventArgs { HasScanStarted = true });
            };

            _bluetoothConnection.ScanStoppedEventHandler += (sender, e) =>
            {
                _scanChangedEvent?.Invoke(sender, new BluetoothScanChangedEventArgs { HasScanStarted = false });
            };

            // The fields are assigned after the handlers are wired up, so an event raised in
            // between finds null and is dropped by the null-conditional invoke.
            _authenticationFailedEvent = authenticationFailedEvent;
            _authenticationStartedEvent = authenticationStartedEvent;
            _authenticationEndedEvent = authenticationEndedEvent;
            _closeConnectionEvent = closeConnectionEvent;
            _scanChangedEvent = scanChangedEvent;
        }

        #endregion Public methods

        #region Events

        /// <summary>
        ///     This method triggers for every change in the authentication, it conveys info and causes
        /// an update/refresh of the driver.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs eventArgs)
        {
            // Subscribers to the direct event are notified first, then the message is also
            // published through the event aggregator for loosely coupled listeners.
            this.UserAuthenticationStateChanged?.Invoke(sender, eventArgs);
            
            var userAuthenticationStateChangedEvent = _eventAggregator.GetEvent<UserAuthenticationStateChangedEvent>();
            
            userAuthenticationStateChangedEvent?.Publish(eventArgs);
        }

        /// <summary>
        ///     Trigger for the ConnectionChanged event, caused due to some issue/success while establishing connection.
        /// </summary>
        private void ConnectionChangedHandler(object sender, ConnectionChangedEventArgs eventArgs)
        {
            _eventAggregator.GetEvent<ConnectionChangedEvent>().Publish(eventArgs);
        }

        #endregion

        #region Helper Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseActiveDriveChanging(IActiveDrive target)
        {
            if (ActiveDriveChanging != null)
            {
                var args = new ActiveDriveChangingEventArgs(GetActiveDrive(), target);
                ActiveDriveChanging(this, args);
            }
        }
        #endregion

        /// <summary>
        ///     Creates a <see cref="List{T}" /> of <see cref="IUiDrive" />s from a list of <see cref="IDeviceDrive" />s.
        /// </summary>
        /// <param name="drives">An <see cref="IList{T}" /> of <see cref="IDeviceDrive" />s.</param>
        /// <returns>A <see cref="List{T}" /> of <see cref="IUiDrive" />s.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<IUiDrive> GetUiDrivesFromIDeviceDrives(IList<IDeviceDrive> drives)
        {
            // Handlers are detached before they are attached again further down, so calling this
            // repeatedly on the same drives never stacks duplicate subscriptions. Without this
            // step each refresh would raise authentication and connection events one more time per
            // drive.
            UnSubscribeToEvents(drives);

            // Read before the cache is rebuilt so the limit flag always matches the server whose
            // drives are being wrapped. After a Bluetooth attach this is the Bluetooth server
            // instance.
            LimitedNumberOfDrives = _server.LimitedNumberOfDrives;

            //clean up otherwise refresh is not working and value is in cache.
            if (drives != null)
            {
                _driveCache.RefreshCache(drives);
            }

            // The returned list is built from the whole cache, not from the drives passed in. When
            // the argument is null the previous cache contents are returned unchanged.
            List<IUiDrive> cachedDrives = _driveCache.GetCachedDrives();

            SubscribeToEvents(drives);
            // The TLS and certificate filters run on the list that is returned, after
            // subscription. A drive they remove stays subscribed through its device object but is
            // absent from the result.
            _tlsVersionCheck.RemoveHttpsDrivesBasedOnTLSVersion(cachedDrives, ref isHttpsErrorMessageShown);
            // Both ref fields carry state across calls, so a message that was already shown is
            // suppressed until RefreshAllDrives resets the flags.
            _certificateManager.RemoveEthernetDrivesBasedOnCertificate(cachedDrives, ref isCertificateErrorMessageShown, ref removeDriveType);
            return cachedDrives;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeToEvents(IList<IDeviceDrive> drives)
        {
            if (drives == null)
            {
                return;
            }

            foreach (var drive in drives)
            {
                // This is required to show/hide the authentication error message on the UI
                drive.UserAuthenticationStateChanged += DriveUserAuthenticationStateChangedHandler;
                drive.ConnectionChanged += ConnectionChangedHandler;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnSubscribeToEvents(IList<IDeviceDrive> drives)
        {
            if (drives == null)
            {
                return;
            }

            foreach (var drive in drives)
            {
                drive.UserAuthenticationStateChanged -= DriveUserAuthenticationStateChangedHandler;
                drive.ConnectionChanged -= ConnectionChangedHandler;
            }
        }
    }
}
