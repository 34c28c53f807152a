/*
 * Exposes the drive navigation view's data and commands: the lists of physical, virtual and file
 * drives, a list of Bluetooth devices, and File-menu Disconnect and Refresh commands. The
 * manager's collections and events drive everything. A change to its drive list rebuilds the
 * filtered lists and the Bluetooth list. Refresh and disconnect run on the UI thread, set a busy
 * flag, show a progress window, and wait for the manager's Disconnected or
 * ConnectedDrivesRefreshed event to clear it. Initialize must run before anything raises
 * can-execute changes, because the two menu commands are created there.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.IniParsing;
using Core.Lib.Threading;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.UserControls.NotificationBoxServices;
using Core.Modules.DriveNavigation;
using Core.Services;
using Core.UserControls;
using Core.UserControls.Dialogs;
using Core.UserControls.NotificationBoxServices;
using Core.Utils;
using CorePro.Modules.DriveNavigation.View;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using GarrotroCommWrapper;

namespace CorePro.Modules.DriveNavigation.ViewModel
{
    public class DriveNavigationProViewModel : IParameterDataSourceManager, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Source of all drive lists. It is unhooked and set to null on dispose.
        /// </summary>
        internal IDriveNavigationManager navigationManager;
        internal INotificationBoxViewModel notificationBoxViewModel;
        private readonly IApplicationFoldersProvider applicationFolders;
        private readonly IIniFileHandler dacEthIni;
        private readonly IFb14DriveService fb14DriveService;
        private readonly IFileSystem fileSystem;
        private readonly ICustomLogger logger;
        private readonly INoDriveFoundDialogProvider noDriveFoundDialogProvider;
        private readonly IServer server;
        private ObservableCollection<IBluetoothDrive> _bluetoothDevices;
        /// <summary>
        /// True from the start of a refresh or disconnect until the manager reports completion or
        /// the start throws. While it is true, both menu commands are disabled.
        /// </summary>
        private bool isRefreshing;
        /// <summary>
        /// Created in Initialize, not in the constructor, so it is null until then.
        /// </summary>
        private DelegateCommand<object> disconnectDrivesCommand;
        private ObservableCollection<IDriveNavigationDrive> _drives;
        private IEventAggregator eventAggregator;
        private bool _bluetoothDevicesAvailable;
        /// <summary>
        /// Starts true. The lock event turns it off while another part of the application holds
        /// refresh and disconnect.
        /// </summary>
        private bool isDisconnectAndRefreshEnabled;
        private ILocalizationProvider localizationProvider;
        private IMenuBar menuBar;
        private DelegateCommand<object> refreshDrivesCommand;
        private IRepository repository;
        private ObservableCollection<IDriveNavigationDrive> virtualDrives;
        private readonly DelegateCommand<object> cancelBluetoothScanCommand;
        private readonly DelegateCommand<object> connectBluetoothDeviceCommand;
        private readonly DelegateCommand<object> connectBluetoothPanelBusDeviceCommand;
        private readonly DelegateCommand refreshBluetoothDeviceListCommand;
        private readonly DelegateCommand<object> scanBluetoothDevicesCommand;
        private readonly DelegateCommand<object> showBluetoothDeviceCommand;
        private readonly DelegateCommand showBluetoothInfoCommand;
        /// <summary>
        /// Non-null only while this view model shows its own progress window.
        /// HandleConnectedDrivesRefreshed reads this to tell a user-started refresh from one the
        /// manager started itself.
        /// </summary>
        private ProgressDialog progressDialog;
        private bool isDisposed;
        /// <summary>
        /// Raised after any change to the manager's drive or file-drive lists, so listeners can
        /// query GetActiveDataSources again.
        /// </summary>
        public event EventHandler<EventArgs> CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<IDriveNavigationDrive> Drives
        {
            get => _drives;
            set
            {
                // Skips the notification when the same instance is assigned again.
                // InitializeParameterSource always assigns a new instance, so a rebuild always
                // notifies.
                if (value == _drives) return;

                _drives = value;
                OnPropertyChanged(nameof(Drives));
            }
        }

        public ObservableCollection<IDriveNavigationDrive> FileDrives => navigationManager.FileDrives;

        public IDriveNavigationView View { get; }

        public ObservableCollection<IDriveNavigationDrive> VirtualDrives
        {
            get => virtualDrives;
            set
            {
                virtualDrives = value;
                OnPropertyChanged(nameof(VirtualDrives));
            }
        }

        /// <summary>
        /// Private, but still announced by name. OnPropertyChanged watches for this name to
        /// re-evaluate both menu commands.
        /// </summary>
        private bool IsDisconnectAndRefreshEnabled
        {
            get => isDisconnectAndRefreshEnabled;
            set
            {
                isDisconnectAndRefreshEnabled = value;
                OnPropertyChanged("IsDisconnectAndRefreshEnabled");
            }
        }

        public DriveNavigationProViewModel(IDriveNavigationManager driveNavigationManager,
                                           IEventAggregator eventAggregator,
                                           IRepository repository,
                                           IMenuBar menuBar,
                                           ILocalizationProvider localizationProvider,
                                           IUserAuthenticationLogOnUIProcess userAuthenticationLogOnUIProcess,
                                           INoDriveFoundDialogProvider noDriveFoundDialogProvider,
                                           IFb14DriveService fb14DriveService,
                                           IMessageWindowService messageWindowService,
                                           INotificationBoxViewModel notificationBoxViewModel,
                                           IDispatcherProxy dispatcherProxy,
                                           IServer server,
                                           IFileSystem fileSystem,
                                           IApplicationFoldersProvider applicationFoldersProvider,
                                           IIniFileHandler dacEthIniHandler,
                                           ICustomLogger logger)
        {
            isDisconnectAndRefreshEnabled = true;
            this.noDriveFoundDialogProvider = noDriveFoundDialogProvider;
            this.fb14DriveService = fb14DriveService;
            this.logger = logger;
            this.fileSystem = fileSystem;
            this.applicationFolders = applicationFoldersProvider;
            this.notificationBoxViewModel = notificationBoxViewModel;
            this.dacEthIni = dacEthIniHandler;
            navigationManager = driveNavigationManager;
            this.eventAggregator = eventAggregator;
            this.server = server;
            this.repository = repository;
            this.menuBar = menuBar;
            this.localizationProvider = localizationProvider;

            // The view is built here with this object as its DataContext, so bindings resolve
            // against the properties below.
            View = new DriveNavigationViewPro(driveNavigationManager, eventAggregator, userAuthenticationLogOnUIProcess, messageWindowService, dispatcherProxy)
            {
                DataContext = this
            };

            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<LockRefreshAndDisconnectEvent>().Subscribe(OnLockRefreshAndDisconnect);
            }

            if (navigationManager != null)
            {
                // These handlers keep the filtered lists and command states in step with the
                // manager. Dispose removes them all except the re-browse callback registration.
                navigationManager.FileDrives.CollectionChanged += FileDrives_CollectionChanged;
                navigationManager.Drives.CollectionChanged += Drives_CollectionChanged;
                navigationManager.Disconnected += OnDisconnected;
                navigationManager.ConnectedDrivesRefreshed += OnConnectedDrivesRefreshed;
                navigationManager.RegisterReBrowseNetwork(RefreshDrivesCallback);
            }

            connectBluetoothDeviceCommand = new DelegateCommand<object>(ConnectBluetoothDeviceExecuteHandler);
            cancelBluetoothScanCommand = new DelegateCommand<object>(CancelBluetoothScanExecute);
            connectBluetoothPanelBusDeviceCommand = new DelegateCommand<object>(ConnectBluetoothPanelBusDeviceExecuteHandler);
            showBluetoothInfoCommand = new DelegateCommand(BluetoothInfoCallback);
            refreshBluetoothDeviceListCommand = new DelegateCommand(RefreshBluetoothDeviceListExecuteHandler);
            scanBluetoothDevicesCommand = new DelegateCommand<object>(ScanBluetoothDevicesExecuteHandler);
            showBluetoothDeviceCommand = new DelegateCommand<object>(ChangePanelBusVisibilityExecute);

            // The filtered lists and the Bluetooth flag must be filled before the connectivity
            // check below reads _bluetoothDevicesAvailable.
            InitializeParameterSource();
            // Runs the connectivity warning on a thread-pool thread so construction does not wait
            // for it.
            Task.Run(CheckBluetoothScanning);
        }

        public IDriveNavigationDrive AttachedDrive { get; set; }

        /// <summary>
        /// Follows the flag read from the Bluetooth ini file. If that file fails to load, the flag
        /// keeps its previous value, false at start-up.
        /// </summary>
        public Visibility BluetoothAvailableDevicesVisibility => _bluetoothDevicesAvailable ? Visibility.Visible : Visibility.Collapsed;

        public ObservableCollection<IBluetoothDrive> BluetoothDevices
        {
            get => _bluetoothDevices;
            set
            {
                if (value != _bluetoothDevices)
                {
                    _bluetoothDevices = value;
                    OnPropertyChanged(nameof(BluetoothDevices));

                    // Warns only when Bluetooth is enabled and the new list is empty. The list
                    // built in InitializeParameterSource always holds three entries, so this fires
                    // for other assignments.
                    if (_bluetoothDevicesAvailable && _bluetoothDevices.Count == 0)
                    {
                        string bluetoothDeviceNotAvailableText = localizationProvider.GetTranslation("BluetoothDeviceNotAvailable");
                        notificationBoxViewModel.AddMessage(
                            new NotificationBoxMessage(bluetoothDeviceNotAvailableText,
                                                       MessageType.Warning,
                                                       DialogType.Information),
                            true);
                    }
                }
            }
        }

        public DelegateCommand<object> CancelBluetoothScanCommand => cancelBluetoothScanCommand;

        public DelegateCommand<object> ConnectBluetoothDeviceCommand =>
            connectBluetoothDeviceCommand;

        public DelegateCommand<object> ConnectBluetoothPanelBusDeviceCommand =>
            connectBluetoothPanelBusDeviceCommand;

        public DelegateCommand RefreshBluetoothDeviceListCommand =>
            refreshBluetoothDeviceListCommand;

        public DelegateCommand<object> ScanBluetoothDevicesCommand =>
            scanBluetoothDevicesCommand;

        public DelegateCommand<object> ShowBluetoothDeviceCommand => showBluetoothDeviceCommand;

        public DelegateCommand ShowBluetoothInfoCommand => showBluetoothInfoCommand;

        /// <summary>
        /// Collects one parameter source per usable drive, in order: physical drives, then virtual
        /// drives, then file drives. Physical and virtual drives count only if the server reports
        /// the user authenticated on that channel and node. File drives count only if the path in
        /// ActionParameter1 exists. An empty result means nothing qualifies.
        /// </summary>
        public ObservableCollection<IDriveParameterSource> GetActiveDataSources()
        {
            ObservableCollection<IDriveParameterSource> result = new ObservableCollection<IDriveParameterSource>();

            foreach (IDriveNavigationDrive drive in Drives)
            {
                if (server.IsUserAuthenticated(drive.Channel, drive.DriveNode))
                {
                    IDriveParameterSource dataSource = repository.Load(drive.Channel, drive.DriveNode);
                    result.Add(dataSource);
                }
            }

            foreach (IDriveNavigationDrive virtualDrive in VirtualDrives)
            {
                if (server.IsUserAuthenticated(virtualDrive.Channel, virtualDrive.DriveNode))
                {
                    IDriveParameterSource dataSource = repository.Load(virtualDrive.Channel, virtualDrive.DriveNode);
                    result.Add(dataSource);
                }
            }

            foreach (IDriveNavigationDrive item in FileDrives)
            {
                var fileInfo = new System.IO.FileInfo(item.ActionParameter1);
                IDriveParameterSource dataSource = null;

                if (fileInfo.Exists)
                {
                    dataSource = repository.Load(fileInfo);
                    // The loaded source takes the bare file name as its display name. For example,
                    // a path ending in setup.par gives the name setup.par.
                    dataSource.DriveProperties.Name = fileInfo.Name;
                    result.Add(dataSource);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the two drive commands and registers them on the File menu with Ctrl+Q for
        /// disconnect and Ctrl+R for refresh. Until this runs, RaiseCommandsCanExecuteChanged has
        /// no commands to notify.
        /// </summary>
        public void Initialize()
        {
            disconnectDrivesCommand = new DelegateCommand<object>(DisconnectDrivesExecuteHandler, DisconnectDrivesCanExecute)
            {
                IsActive = true
            };
            InputBinding disconnectBinding = new InputBinding(
                disconnectDrivesCommand,
                new KeyGesture(
                    Key.Q,
                    ModifierKeys.Control));
            menuBar.Add("File", "Disconnect", disconnectDrivesCommand, disconnectBinding, MenubarCategory.File, null, "AF_Disconnect_Header");

            refreshDrivesCommand = new DelegateCommand<object>(RefreshDrivesExecuteHandler, RefreshDrivesCanExecute)
            {
                IsActive = true
            };
            InputBinding refreshBinding = new InputBinding(
                refreshDrivesCommand,
                new KeyGesture(
                    Key.R,
                    ModifierKeys.Control));
            menuBar.Add("File", "Refresh", refreshDrivesCommand, refreshBinding, MenubarCategory.File, null, "AF_RefreshDrives_Header");
        }

        /// <summary>
        /// Re-establishes connections by running a normal refresh. It is therefore subject to the
        /// same busy and lock checks.
        /// </summary>
        public void ReconnectDrives()
        {
            RefreshDrives();
        }

        /// <summary>
        /// Registered with the manager as its re-browse callback, so the manager can start a
        /// refresh through the same guarded path.
        /// </summary>
        protected virtual void RefreshDrivesCallback()
        {
            RefreshDrives();
        }

        protected bool RefreshDrivesCanExecute(object dummy)
        {
            // Refresh needs only the lock to be off and no operation running. Unlike disconnect,
            // it ignores the connection option.
            return IsDisconnectAndRefreshEnabled && !isRefreshing;
        }

        protected void RefreshDrivesExecuteHandler(object dummy)
        {
            RefreshDrives();
        }

        /// <summary>
        /// Any change to the manager's drive list rebuilds the filtered lists and the Bluetooth
        /// list. Listeners are then told, and the commands are re-evaluated.
        /// </summary>
        private void Drives_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InitializeParameterSource();
            CollectionChanged?.Invoke(this, new EventArgs());
            RaiseCommandsCanExecuteChanged();
        }

        private void RefreshDrives()
        {
            // Marshals to the UI thread because the progress window and the command notifications
            // must be touched there. The callers may be on other threads.
            ThreadUtil.ExecuteInUiThread(RealRefreshDrives, DispatcherPriority.Normal);
        }

        private void FileDrives_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When a file drive is added or removed, the file section of the view is expanded so
            // the change is visible.
            if (this.View is DriveNavigationViewPro view)
            {
                view.OpenFileExpander();
            }

            CollectionChanged?.Invoke(this, new EventArgs());
        }

        private void InitializeParameterSource()
        {
            // Splits the manager's single list by SourceType. An item of any other source type
            // appears in neither list.
            Drives = new ObservableCollection<IDriveNavigationDrive>(navigationManager?.Drives?.Where(driveNavDrive => driveNavDrive.SourceType == DataSourceType.Drive));
            VirtualDrives = new ObservableCollection<IDriveNavigationDrive>(navigationManager?.Drives?.Where(driveNavDrive => driveNavDrive.SourceType == DataSourceType.VirtualDrive));

            string iniFilePath = fileSystem.Path.Combine(applicationFolders.PublicDocumentsDriveWare, Resources.Wisdom.FolderNameBluetooth);

            // If the Bluetooth ini file cannot be loaded, the method stops here. The availability
            // flag and the device list keep their previous values.
            if (!dacEthIni.Load(iniFilePath))
            {
                return;
            }

            string bluetoothSetting = dacEthIni.Get("Bluetooth", "enable");
            // Only the exact value "1" enables Bluetooth. Any other value, or a missing key,
            // disables it.
            _bluetoothDevicesAvailable = bluetoothSetting == "1";

            // The list is rebuilt on every call. New device objects receive fresh handler
            // subscriptions, and the old objects are simply dropped.
            BluetoothDevices = new ObservableCollection<IBluetoothDrive>();

            ManagedBluetoothDeviceData firstDeviceData = new ManagedBluetoothDeviceData
            {
                localName = Resources.Wisdom.BluetoothDeviceName,
                RSSI = 2
            };
            BluetoothDrive firstDevice = new BluetoothDrive(firstDeviceData);
            BluetoothDevices.Add(firstDevice);
            firstDevice.PropertyChanged += BluetoothDevicePropertyChangedEventHandler;

            ManagedBluetoothDeviceData secondDeviceData = new ManagedBluetoothDeviceData
            {
                localName = Resources.Wisdom.BluetoothDeviceName,
                RSSI = 2
            };
            BluetoothDrive secondDevice = new BluetoothDrive(secondDeviceData);
            BluetoothDevices.Add(secondDevice);
            secondDevice.PropertyChanged += BluetoothDevicePropertyChangedEventHandler;

            ManagedBluetoothDeviceData weakDeviceData = new ManagedBluetoothDeviceData
            {
                localName = Resources.Wisdom.BluetoothDeviceName,
                RSSI = 1
            };
            // This device starts at RSSI 1 and carries three attached devices. Each attached
            // device reports its changes to this device's own handler, not to the view model.
            BluetoothDrive weakDevice = new BluetoothDrive(weakDeviceData);

            for (int index = 0; index < 3; index++)
            {
                ManagedBluetoothDeviceData dummyDeviceData = new ManagedBluetoothDeviceData
                {
                    localName = string.Format(Resources.Wisdom.BluetoothDummyDeviceName, index)
                };
                BluetoothDrive dummyDevice = new BluetoothDrive(dummyDeviceData);
                weakDevice.AttachedDevices.Add(dummyDevice);
                dummyDevice.PropertyChanged += weakDevice.AttachedDevicePropertyChangedEventHandler;
            }

            // Added last, after its attached devices are in place, so the list shows a complete
            // entry.
            BluetoothDevices.Add(weakDevice);
            weakDevice.PropertyChanged += BluetoothDevicePropertyChangedEventHandler;
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            // The manager may raise this event off the UI thread, so the handling is dispatched
            // there.
            ThreadUtil.ExecuteInUiThread(HandleDisconnected, DispatcherPriority.Normal);
        }

        private void OnConnectedDrivesRefreshed(object sender, EventArgs e)
        {
            ThreadUtil.ExecuteInUiThread(HandleConnectedDrivesRefreshed, DispatcherPriority.Normal);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            // Changes to the lock state must re-evaluate both commands at once. Other property
            // changes do not affect them.
            if (propertyName == "IsDisconnectAndRefreshEnabled")
            {
                RaiseCommandsCanExecuteChanged();
            }
        }

        private void RaiseCommandsCanExecuteChanged()
        {
            // Each notification is queued on the UI thread because command state changes update
            // bound controls.
            ThreadUtil.ExecuteInUiThread(() => disconnectDrivesCommand.RaiseCanExecuteChanged(), DispatcherPriority.Normal);
            ThreadUtil.ExecuteInUiThread(() => refreshDrivesCommand.RaiseCanExecuteChanged(), DispatcherPriority.Normal);
        }

        private void OnLockRefreshAndDisconnect(bool param)
        {
            // A true payload locks refresh and disconnect. A false payload releases them.
            IsDisconnectAndRefreshEnabled = !param;
        }

        private void BluetoothDevicePropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            IBluetoothDrive bluetoothDevice = sender as IBluetoothDrive;

            // Warns only for a connected device whose SignalStrength drops below 2. For example, a
            // connected device going from 2 to 1 produces a message, while a disconnected one does
            // not.
            if (e.PropertyName == nameof(bluetoothDevice.SignalStrength) && bluetoothDevice?.IsConnected == true && bluetoothDevice.SignalStrength < 2)
            {
                string printingBTDrive = string.Format(localizationProvider.GetTranslation(Resources.Wisdom.BluetoothConnectionText), bluetoothDevice.Description);
                notificationBoxViewModel.AddMessage(new NotificationBoxMessage(printingBTDrive, MessageType.GenericInfo, DialogType.Information), true);
            }
        }

        /// <summary>
        /// Moves the device's scan panel back to PIN code entry. The command parameter must be an
        /// IBluetoothDrive.
        /// </summary>
        private void CancelBluetoothScanExecute(object parameter)
        {
            var device = (IBluetoothDrive)parameter;
            device.ScanPanelState = ScanPanelState.PinCode;
        }

        private void CheckBluetoothScanning()
        {
            string text = localizationProvider.GetTranslation("BluetoothSearch");
            BluetoothDeviceUtil.CheckBluetoothConnectivityStatusAndShowWarning(notificationBoxViewModel, text, _bluetoothDevicesAvailable);
        }

        private void ConnectBluetoothDeviceExecuteHandler(object parameter)
        {
            var device = (IBluetoothDrive)parameter;

            // Acts as a toggle. A connected device is disconnected and its PIN is cleared. A
            // disconnected device is only marked selected, and connecting happens elsewhere.
            if (device.IsConnected)
            {
                device.IsConnected = false;
                device.PinCode = string.Empty;
                device.ConnectedStatus = localizationProvider.GetTranslation("Disconnected");
            }
            else
            {
                device.IsSelected = true;
            }
        }

        private void ConnectBluetoothPanelBusDeviceExecuteHandler(object parameter)
        {
            ((IBluetoothDrive)parameter).IsSelected = true;
        }

        private void RefreshBluetoothDeviceListExecuteHandler()
        {
            // Shows the connectivity warning again, then reorders the list so connected devices
            // come first.
            CheckBluetoothScanning();
            UpdateBluetoothDevicesViewOrder();
        }

        /// <summary>
        /// async void so it can be bound as a command handler. The device shows the scanning state
        /// for two seconds, then switches to the connected-panels state.
        /// </summary>
        private async void ScanBluetoothDevicesExecuteHandler(object parameter)
        {
            var device = (IBluetoothDrive)parameter;
            device.ScanPanelState = ScanPanelState.Scanning;

            await Task.Delay(2000);

            device.ScanPanelState = ScanPanelState.ConnectedPanels;
        }

        private void ChangePanelBusVisibilityExecute(object btDevice)
        {
            // The final argument is true, and the whole device list is passed along with the
            // chosen device.
            BluetoothDeviceUtil.ChangePinCodeInputVisibility((IBluetoothDrive)btDevice, BluetoothDevices, true, localizationProvider);
        }

        private void BluetoothInfoCallback()
        {
            PairInstruction pairInstruction = new PairInstruction(localizationProvider);
            pairInstruction.ShowDialog();
        }

        private void UpdateBluetoothDevicesViewOrder()
        {
            // Ordering by !IsConnected puts connected devices first, since false sorts before
            // true. OrderBy is stable, so devices keep their relative order within each group.
            // Assigning a new collection also re-runs the empty-list warning check in the setter.
            BluetoothDevices = new ObservableCollection<IBluetoothDrive>(BluetoothDevices.OrderBy(x => !x.IsConnected));
            OnPropertyChanged(nameof(BluetoothDevices));
        }

        protected bool DisconnectDrivesCanExecute(object dummy)
        {
            // Disconnect is offered only when the shared connection option is Connect. Refresh does
            // not check this.
            return InstanceContainer.ConnectionOptions == ConnectionEnum.Connect &&
                   IsDisconnectAndRefreshEnabled &&
                   !isRefreshing;
        }

        protected void DisconnectDrivesExecuteHandler(object dummy)
        {
            DisconnectDrives();
        }

        /// <summary>
        /// Same UI-thread marshalling as RefreshDrives.
        /// </summary>
        private void DisconnectDrives()
        {
            ThreadUtil.ExecuteInUiThread(RealDisconnectDrives, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Safe to call repeatedly, because the field is nulled after closing. The null field also
        /// signals that no progress window is open.
        /// </summary>
        private void CloseProgressDialog()
        {
            if (progressDialog != null)
            {
                progressDialog.Close();
                progressDialog.Dispose();
                progressDialog = null;
            }
        }

        private void ShowProgress(string message)
        {
            // Closing first keeps at most one progress window owned by this object at a time.
            CloseProgressDialog();

            progressDialog = new ProgressDialog(false, localizationProvider)
            {
                ProgressBarVisibility = Visibility.Hidden,
                CancelButtonVisibility = Visibility.Collapsed,
                Description = message,
                WaitUntilRenderFinished = true
            };
            progressDialog.CreateCustomWindow();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// A second call does nothing because of isDisposed. Managed cleanup closes any open
        /// progress window, unsubscribes from the lock event and the manager events, and drops the
        /// references.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                CloseProgressDialog();
                isRefreshing = false;

                if (eventAggregator != null)
                {
                    eventAggregator.GetEvent<LockRefreshAndDisconnectEvent>().Unsubscribe(OnLockRefreshAndDisconnect);
                    eventAggregator = null;
                }

                if (navigationManager != null)
                {
                    navigationManager.FileDrives.CollectionChanged -= FileDrives_CollectionChanged;
                    navigationManager.Drives.CollectionChanged -= Drives_CollectionChanged;
                    navigationManager.Disconnected -= OnDisconnected;
                    navigationManager.ConnectedDrivesRefreshed -= OnConnectedDrivesRefreshed;
                    navigationManager = null;
                }

                repository = null;
                menuBar = null;
                localizationProvider = null;
            }

            isDisposed = true;
        }

        /// <summary>
        /// Re-checks the guard here because ReconnectDrives and the re-browse callback reach this
        /// method without going through the command's CanExecute.
        /// </summary>
        private void RealRefreshDrives()
        {
            if (!RefreshDrivesCanExecute(null))
            {
                return;
            }

            try
            {
                // If the manager cannot start a refresh now, nothing changes: no busy flag and no
                // progress window.
                if (navigationManager.CanDriveRefreshStart)
                {
                    isRefreshing = true;
                    RaiseCommandsCanExecuteChanged();

                    string message = localizationProvider.GetTranslation("BluetoothConnectingMessage");
                    ShowProgress(message);

                    // isRefreshing stays true after this returns. It is cleared only by
                    // HandleConnectedDrivesRefreshed, HandleDisconnected, or the catch below.
                    navigationManager.RefreshConnectedDrives(userFired: true);
                }
            }
            catch (Exception exception)
            {
                // If starting the refresh throws, the busy state is undone here so the commands
                // become usable again.
                isRefreshing = false;
                CloseProgressDialog();
                logger.Error(exception.ToString());
            }
            finally
            {
                RaiseCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// Ends any running operation, refresh or disconnect, because the manager reports
        /// completion of a disconnect through this event.
        /// </summary>
        private void HandleDisconnected()
        {
            isRefreshing = false;
            CloseProgressDialog();
            RaiseCommandsCanExecuteChanged();
        }

        private void HandleConnectedDrivesRefreshed()
        {
            isRefreshing = false;

            if (navigationManager.Drives.Count > 0)
            {
                // After a refresh, the first drive in the manager's list becomes the active drive.
                navigationManager.RequestDriveChange(navigationManager.Drives[0]);
            }

            bool progressWasShown = progressDialog != null;
            CloseProgressDialog();

            // The no-drive dialog appears only after a refresh this view model started, since
            // progressDialog was set, and only if no drives were found and no Fb14 drive is
            // connected. For example, a manager-started refresh finding zero drives shows nothing.
            if (progressWasShown && navigationManager.Drives.Count == 0 && !fb14DriveService.IsFb14DriveConnected)
            {
                noDriveFoundDialogProvider.Show();
            }

            RaiseCommandsCanExecuteChanged();
        }

        /// <summary>
        /// Mirrors RealRefreshDrives, with two differences: there is no precondition from the
        /// manager, and the operation is completed by the manager's Disconnected event.
        /// </summary>
        private void RealDisconnectDrives()
        {
            if (!DisconnectDrivesCanExecute(null))
            {
                return;
            }

            try
            {
                // Set before the disconnect call so both commands are disabled while it runs.
                isRefreshing = true;
                RaiseCommandsCanExecuteChanged();

                string message = localizationProvider.GetTranslation("AF_disconnecting_message");
                ShowProgress(message);
                navigationManager.Disconnect();
            }
            catch (Exception exception)
            {
                isRefreshing = false;
                CloseProgressDialog();
                logger.Error(exception.ToString());
            }
            finally
            {
                RaiseCommandsCanExecuteChanged();
            }
        }
    }
}
