/*
 * Backs a drive navigation view. It loads drives through a navigation manager, keeps the first
 * listed drive as the selected Drive, and offers commands to refresh drives and to scan, select
 * and connect Bluetooth devices, most of which forward to a separate Bluetooth view model. New
 * drive lists arrive through the manager's ConnectedDrivesRefreshed event, whose handler runs on
 * the UI thread, reselects the first drive, closes the progress dialog opened by a refresh and may
 * launch the parameter browser. Clicks on drive items travel through a routed command binding that
 * checks connection and user authentication before an activation request is fired. The refresh
 * command is created only in Load, so Load must run before anything raises a change of
 * IsRefreshEnabled.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;
using Core.Modules.DriveNavigation.Commands;
using Core.Modules.DriveNavigation.View;
using Core.Modules.ParameterBrowser;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.DriveNavigation.ViewModel
{
    /// <summary>
    /// Subscribes in its constructor to manager, aggregator and localization events; Dispose
    /// detaches those three subscriptions.
    /// </summary>
    public class DriveNavigationViewModel : ViewModelBase<DriveNavigationView>, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Holds the Bluetooth device list and Bluetooth connection state; several properties here
        /// read or write through it.
        /// </summary>
        private IBluetoothDriveNavigationViewModel bluetoothDriveNavigationViewModel;

        /// <summary>
        /// Backing field for CurrentBtDeviceSignalStrength; it is reset to 0 when a connection
        /// change arrives without event args.
        /// </summary>
        private byte currentBluetoothDeviceSignalStrength;

        /// <summary>
        /// Set by Dispose(bool) so that a second call does nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Backing field for Drive; the setter moves the DriveConnectionFailure subscription to
        /// each new value.
        /// </summary>
        private IDriveNavigationDrive drive;

        private IDriveNavigationManager driveNavigationManager;

        private IDriveNavigationViewModelAux driveNavigationViewModelAux;

        /// <summary>
        /// Latest list taken from the manager in Load or after a refresh; the too-many-drives check
        /// reads it, so it must be assigned before that check runs.
        /// </summary>
        private ObservableCollection<IDriveNavigationDrive> drives;

        private IDriveService driveService;

        private IEventAggregator eventAggregator;

        private bool isRefreshEnabled;

        /// <summary>
        /// True while the last Bluetooth connection change carried a drive; read by
        /// IsSelectedDriveVisible.
        /// </summary>
        private bool isDriveServiceInBluetoothMode;

        private ILocalizationProvider localizationProvider;

        /// <summary>
        /// Device picked while another was selected; held, together with its PIN, until the
        /// BluetoothDevices setter next receives a list and then cleared.
        /// </summary>
        private ulong? newBluetoothDeviceMacAddress;

        private string newBluetoothDevicePinCode;

        /// <summary>
        /// At most one progress dialog is open at a time; ShowProgressDialog replaces an existing
        /// one and the refresh and disconnect handlers close it.
        /// </summary>
        private ProgressDialog progressDialog;

        /// <summary>
        /// Stays null until AddCommandsToMenubar runs from Load.
        /// </summary>
        private DelegateCommand<object> refreshDriveListCommand;

        #endregion

        #region Ctor

        public DriveNavigationViewModel(
            DriveNavigationViewModelContext context) : base(context.ModuleParent)
        {
            driveService = context.DriveService;
            eventAggregator = context.EventAggregator;

            // Refresh starts allowed; LockRefreshAndDisconnectEvent switches it afterwards.
            isRefreshEnabled = true;

            CancelBluetoothScanCommand = new DelegateCommand<object>(CancelBluetoothScanExecuteHandler);
            ConnectBluetoothDeviceCommand = new DelegateCommand<object>(ConnectBluetoothDeviceExecuteHandler);
            ConnectBluetoothPanelBusDeviceCommand = new DelegateCommand<object>(ConnectBluetoothPanelBusDeviceExecuteHandler);
            RefreshBluetoothDeviceListCommand = new DelegateCommand(RefreshBluetoothDeviceListExecuteHandler);
            ScanBluetoothDevicesCommand = new DelegateCommand<object>(ScanBluetoothDevicesExecuteHandler);
            SelectBluetoothPanelBusDeviceCommand = new DelegateCommand<object>(SelectBluetoothPanelBusDeviceExecuteHandler);
            ShowBluetoothDeviceCommand = new DelegateCommand<object>(ShowBluetoothDeviceExecuteHandler);
            ShowBluetoothInfoCommand = new DelegateCommand(ShowBluetoothInfoDialogHandler);

            bluetoothDriveNavigationViewModel = context.BluetoothDriveNavigationViewModel;
            driveNavigationManager = context.DriveNavigationManager;
            driveNavigationViewModelAux = context.DriveNavigationViewModelAux;

            // Item buttons raise DriveItemCommands.ItemClickCommand as a routed command, and this
            // binding on the view routes it to ItemClickedHandler; CanExecute is always true.
            var itemClickBinding = new CommandBinding { Command = DriveItemCommands.ItemClickCommand };
            itemClickBinding.Executed += ItemClickedHandler;
            itemClickBinding.CanExecute += ItemClickedEnabledHandler;
            View.CommandBindings.Add(itemClickBinding);

            bluetoothDriveNavigationViewModel.BluetoothDevicesLoadedEventHandler += BluetoothDevicesLoadedEventHandler;

            driveNavigationManager.ConnectedDrivesRefreshed += DriveNavigationManager_ConnectedDrivesRefreshed;
            driveNavigationManager.Disconnected += DriveNavigationManager_Disconnected;
            // The event payload is an isLocked flag, inverted into IsRefreshEnabled.
            eventAggregator.GetEvent<LockRefreshAndDisconnectEvent>().Subscribe(OnIsTabActiveChanged);
            localizationProvider = context.LocalizationProvider;
            // A language change re-raises Drive so bound drive text is fetched again.
            localizationProvider.LanguageChanging += LocalizationProvider_LanguageChanged;
        }

        #endregion

        #region Props

        public bool AreBluetoothDevicesLoaded
        {
            get
            {
                return bluetoothDriveNavigationViewModel.AreBluetoothDevicesLoaded;
            }
        }

        public ObservableCollection<IBluetoothDrive> BluetoothDevices
        {
            get
            {
                return bluetoothDriveNavigationViewModel.BluetoothDevices;
            }

            // Private, so only this class assigns the list. Example: the user picked device B
            // while A was selected; when a list containing B's address is assigned, B gets the
            // stored PIN, becomes selected with connect disabled and shows the connected status,
            // while every other device gets connect disabled and the ready status.
            private set
            {
                // Check if we used the "Refresh" button
                // in that case we need to select the already connected Bluetooth device

                if (value != null && newBluetoothDeviceMacAddress.HasValue)
                {
                    // Compares against the nullable field with lifted equality; the enclosing
                    // check already ensures the field has a value.
                    var selectedBtDevice = value.FirstOrDefault(x => x.MacAddress == newBluetoothDeviceMacAddress);

                    if (selectedBtDevice != null)
                    {
                        selectedBtDevice.PinCode = newBluetoothDevicePinCode;
                        selectedBtDevice.IsSelected = true;
                        selectedBtDevice.IsConnectEnabled = false;
                        selectedBtDevice.ConnectedStatus = localizationProvider.GetTranslation("IDS_BLUETOOTH_CONNECTED");

                        // Make sure the connect button of the other devices is disabled.
                        // When refreshing devices, it can happen that the other devices are enabled
                        // if 2 Bluetooth panelbus can be detected. For example: when the 2 BT antena's are close to each other.

                        foreach (var bluetoothDevice in value)
                        {
                            // The loop walks the newly loaded list, which is only stored below.
                            if (bluetoothDevice.MacAddress != selectedBtDevice.MacAddress)
                            {
                                bluetoothDevice.IsConnectEnabled = false;
                                bluetoothDevice.ConnectedStatus = localizationProvider.GetTranslation("IDS_BLUETOOTH_READY");
                            }
                        }
                    }

                    // Cleared whether or not the device was found, so a pending selection applies
                    // to one list assignment only.
                    newBluetoothDeviceMacAddress = null;
                    newBluetoothDevicePinCode = null;
                }

                // The list is stored in the Bluetooth view model, which the getter also reads.
                bluetoothDriveNavigationViewModel.BluetoothDevices = value;
                OnPropertyChanged(nameof(BluetoothDevices));
            }
        }

        public DelegateCommand<object> CancelBluetoothScanCommand { get; }

        public DelegateCommand<object> ConnectBluetoothDeviceCommand { get; }

        public DelegateCommand<object> ConnectBluetoothPanelBusDeviceCommand { get; }

        public byte CurrentBtDeviceSignalStrength
        {
            get
            {
                return currentBluetoothDeviceSignalStrength;
            }

            set
            {
                currentBluetoothDeviceSignalStrength = value;
                OnPropertyChanged(nameof(CurrentBtDeviceSignalStrength));
            }
        }

        public IDriveNavigationDrive Drive
        {
            get
            {
                return drive;
            }

            // Unsubscribes from the old drive before subscribing to the new one, so only the
            // current drive's failures reach Drive_DriveConnectionFailure; assigning the same
            // drive again leaves exactly one subscription.
            private set
            {
                if (drive != null)
                {
                    drive.DriveConnectionFailure -= Drive_DriveConnectionFailure;
                }

                drive = value;

                if (drive != null)
                {
                    drive.DriveConnectionFailure += Drive_DriveConnectionFailure;
                }

                OnPropertyChanged(nameof(Drive));
            }
        }

        public bool IsBluetoothConnection
        {
            get
            {
                return bluetoothDriveNavigationViewModel.IsBluetoothConnection;
            }
        }

        public bool IsBluetoothRescanning { get; private set; }

        /// <summary>
        /// An active Bluetooth connection forces false whatever the field holds; otherwise the
        /// field reflects the last lock event.
        /// </summary>
        public bool IsRefreshEnabled
        {
            get
            {
                if (bluetoothDriveNavigationViewModel != null)
                {
                    if (bluetoothDriveNavigationViewModel.IsBluetoothConnection)
                        return false;
                }

                return isRefreshEnabled;
            }

            set
            {
                isRefreshEnabled = value;
                // Goes through the OnPropertyChanged override, which also refreshes the refresh
                // command's CanExecute.
                OnPropertyChanged(nameof(IsRefreshEnabled));
            }
        }

        public bool IsSelectedDriveVisible
        {
            // Example: on a Bluetooth connection whose last change carried no drive, this gives
            // false; without a Bluetooth connection it is always true.
            get
            {
                // Hide the selected drive when the Bluetooth tab is visible and no Bluetooth drive is connected

                return !bluetoothDriveNavigationViewModel.IsBluetoothConnection || isDriveServiceInBluetoothMode;
            }
        }

        public DelegateCommand RefreshBluetoothDeviceListCommand { get; }

        public DelegateCommand<object> ScanBluetoothDevicesCommand { get; }

        public DelegateCommand<object> SelectBluetoothPanelBusDeviceCommand { get; }

        public DelegateCommand<object> ShowBluetoothDeviceCommand { get; }

        public DelegateCommand ShowBluetoothInfoCommand { get; }

        #endregion

        #region Methods

        #region Interface IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Public / Internal

        /// <summary>
        /// Order matters: the manager loads drives first, the list is then read and its first entry
        /// selected, the count check runs on that list, and only then is the refresh command
        /// created. With an empty list Drive becomes null and the count check returns at once.
        /// </summary>
        public void Load()
        {
            driveNavigationManager.LoadDrivesFromOpcServer();

            drives = driveNavigationManager.Drives;

            Drive = drives.Count > 0 ? drives[0] : null;

            CheckDriveCountAndLauchTooManyDrivesDialog();

            AddCommandsToMenubar();
        }

        #endregion

        #region Protected / Virtual

        protected void AddCommandsToMenubar()
        {
            refreshDriveListCommand = new DelegateCommand<object>(RefreshDrivesExecuteHandler, RefreshDrivesCanExecute) { IsActive = true };
            driveNavigationViewModelAux.AddCommandsToMenubar(refreshDriveListCommand);
        }

        /// <summary>
        /// Acts only when the service limits the number of drives and more than one is listed.
        /// Example: three drives under the limit empty the list, show the dialog and, unless the
        /// main window is closed, list only the first drive's items.
        /// </summary>
        protected void CheckDriveCountAndLauchTooManyDrivesDialog()
        {
            if (!driveService.LimitedNumberOfDrives || drives.Count <= 1)
            {
                return;
            }

            Logger.Instance.Debug(string.Format("DriveNavigationViewModel/CheckDriveCount: - found {0} drives ", drives.Count), typeof(DriveNavigationViewModel), nameof(CheckDriveCountAndLauchTooManyDrivesDialog));

            // The list stays empty while the dialog is open.
            View.DriveList.ItemsSource = null;

            var tooManyDrivesDialog = new TooManyDrivesDialog(new ConnectionSettings())
            {
                ParentWindow = Helpers.MainWindow
            };

            // When the dialog call returns true, the main window set as its parent is closed and
            // the list is left empty.
            if (tooManyDrivesDialog.CreateCustomWindow(null, true, true))
            {
                tooManyDrivesDialog.ParentWindow.Close();
                return;
            }

            // Limited drive support - show only the first drive

            View.DriveList.ItemsSource = drives[0].Items;
        }

        /// <summary>
        /// Detaches the manager, aggregator and localization handlers and disposes the progress
        /// dialog only when disposing is true; the disposed flag is set in both cases, so later
        /// calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (driveNavigationManager != null)
                    {
                        driveNavigationManager.ConnectedDrivesRefreshed -= DriveNavigationManager_ConnectedDrivesRefreshed;
                        driveNavigationManager.Disconnected -= DriveNavigationManager_Disconnected;
                        driveNavigationManager = null;
                    }

                    if (eventAggregator != null)
                    {
                        eventAggregator.GetEvent<LockRefreshAndDisconnectEvent>().Unsubscribe(OnIsTabActiveChanged);
                        eventAggregator = null;
                    }

                    if (localizationProvider != null)
                    {
                        localizationProvider.LanguageChanging -= LocalizationProvider_LanguageChanged;
                        localizationProvider = null;
                    }

                    if (progressDialog != null)
                    {
                        progressDialog.Dispose();
                        progressDialog = null;
                    }

                    driveService = null;
                }

                disposed = true;
            }
        }

        protected virtual void ItemClickedEnabledHandler(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Resolves the clicked button to its DriveNavigationDriveItem and that item's parent
        /// drive, then requires a selected drive, a connected parent drive, an initialized
        /// authentication feature state and an authenticated user before firing an activation
        /// request with the channel, node, drive name and item name.
        /// </summary>
        protected virtual void ItemClickedHandler(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Granular Security Handling

            var button = e.OriginalSource as System.Windows.Controls.Button;

            if (button == null)
                return;

            var item = button.DataContext as DriveNavigationDriveItem;

            if (item == null)
                return;

            // The checks below are made on the drive the clicked item belongs to, which may be
            // another listed drive than the selected one.
            var drive = item.Parent as DriveNavigationDrive;

            // A click while no drive is selected, e.g. after a disconnect, is ignored.
            if (Drive == null || drive == null || !drive.IsConnected)
                return;

            var userAuthEnabledState = drive.UserAuthenticationFeatureEnabled;

            // A missing or uninitialized authentication feature state shows a connection error
            // dialog and stops the click.
            if (!userAuthEnabledState.HasValue || !userAuthEnabledState.Value.IsInitialized())
            {
                driveNavigationViewModelAux.MessageWindowServiceShowDialog(DialogType.GeneralInfo, new DialogConfiguration(localizationProvider.GetTranslation("IDS_CONNECTION_ERROR"), localizationProvider.GetTranslation("IDS_DRIVES_NOT_OPERATION"), new Guid("00000000-0000-0000-0000-000000000001"), MessageBoxButton.OK));
                return;
            }

            // The logon UI may authenticate the user; the second check reads its outcome, so a
            // logon that does not succeed stops the click.
            if (!drive.IsUserAuthenticated)
            {
                driveNavigationViewModelAux.UserAuthenticationLogOnUIProcessAuthenticate(drive.Channel, drive.DriveNode);
            }

            if (!drive.IsUserAuthenticated)
                return;

            if (drive != null)
            {
                driveNavigationManager.FireActivationRequest(drive.Channel, drive.DriveNode, item.Parent.Name, item.Name);
            }
        }

        /// <summary>
        /// Ties changes of IsRefreshEnabled to the refresh command so bound menu items re-query
        /// CanExecute.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(IsRefreshEnabled))
            {
                RaiseRefreshDriveListCanExecuteChanged();
            }
        }

        /// <summary>
        /// The dialog opened here is closed by the ConnectedDrivesRefreshed or Disconnected
        /// handler.
        /// </summary>
        protected virtual void RefreshDrives()
        {
            ShowProgressDialog(localizationProvider.GetTranslation("IDS_SCANNING_BLUETOOTH_DEVICES"));

            // Refresh the panel buses

            driveNavigationManager.RefreshConnectedDrives(true);
        }

        protected virtual void RefreshDrivesCallback()
        {
            RefreshDrives();
        }

        /// <summary>
        /// The parameter is ignored; the result follows IsRefreshEnabled.
        /// </summary>
        protected virtual bool RefreshDrivesCanExecute(object dummy)
        {
            return IsRefreshEnabled;
        }

        protected virtual void RefreshDrivesExecuteHandler(object dummy)
        {
            RefreshDrives();
        }

        /// <summary>
        /// Null event args give a null Drive, signal strength 0 and no Bluetooth mode.
        /// </summary>
        private void BluetoothDeviceConnectionChangedStatus(object sender, ConnectedBluetoothDriveEventArgs e)
        {
            // Update the detail view with the selected drive

            Drive = e?.DriveNavigationDrive;

            // Update the signal strenght

            CurrentBtDeviceSignalStrength = e != null ? e.SignalStrength : (byte)0;
            // True only when the args carry a drive; IsSelectedDriveVisible depends on it.
            isDriveServiceInBluetoothMode = e?.DriveNavigationDrive != null;

            // Force a status update of the drive details and the Bluetooth device list

            OnPropertyChanged(nameof(Drive));
            // Raised without a change so bindings re-read the device list and visibility.
            OnPropertyChanged(nameof(BluetoothDevices));
            OnPropertyChanged(nameof(IsSelectedDriveVisible));
        }

        /// <summary>
        /// Goes through the private setter so a pending device selection is applied.
        /// </summary>
        private void BluetoothDevicesCallback(ObservableCollection<IBluetoothDrive> bluetoothDevices)
        {
            BluetoothDevices = bluetoothDevices;
        }

        private void BluetoothDevicesLoadedEventHandler(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(AreBluetoothDevicesLoaded));
        }

        /// <summary>
        /// The command parameter is cast directly, so a parameter of another type throws
        /// InvalidCastException.
        /// </summary>
        private void CancelBluetoothScanExecuteHandler(object a)
        {
            var bluetoothDevice = (IBluetoothDrive)a;
            bluetoothDriveNavigationViewModel.CancelBluetoothScan(bluetoothDevice);
        }

        /// <summary>
        /// Calling it with no dialog open does nothing.
        /// </summary>
        private void CloseProgressDialog()
        {
            if (progressDialog != null)
            {
                progressDialog.Close();
                progressDialog = null;
            }
        }

        private void ConnectBluetoothDeviceExecuteHandler(object a)
        {
            var bluetoothDevice = (IBluetoothDrive)a;
            bluetoothDevice.IsSelected = true;
        }

        /// <summary>
        /// The service reports -1 when no device is selected. Example: device 0 selected and the
        /// user connects device 2, so the MAC and PIN are stored, the status shows connected and
        /// authentication restarts in the background; connecting device 0 again, or any device with
        /// -1, just marks it selected.
        /// </summary>
        private void ConnectBluetoothPanelBusDeviceExecuteHandler(object a)
        {
            var bluetoothDevice = (IBluetoothDrive)a;
            var selectedBluetoothIndex = driveService.SelectedBluetoothDeviceIndex;

            // Another device is currently selected: remember the new one and disconnect from the current one first
            if (selectedBluetoothIndex != -1 && selectedBluetoothIndex != BluetoothDevices.IndexOf(bluetoothDevice))
            {
                newBluetoothDeviceMacAddress = bluetoothDevice.MacAddress;

                newBluetoothDevicePinCode = bluetoothDevice.PinCode;

                bluetoothDevice.ConnectedStatus = localizationProvider.GetTranslation("IDS_BLUETOOTH_CONNECTED");

                // Runs on a thread pool thread so the UI thread is not blocked while
                // authentication restarts.
                Task.Run(() => driveService.RestartAuthenticationIfAnotherDeviceSelected(false));
                return;
            }

            bluetoothDevice.IsSelected = true;
        }

        /// <summary>
        /// The work is marshalled to the UI thread because it updates bound properties and opens
        /// dialogs. Steps: reread drives, select the first one, make the service's first drive
        /// active or show the no-drive dialog when IsFb14DriveConnected is false, close the
        /// progress dialog, run the count check, and start the parameter browser if the active
        /// drive is authenticated.
        /// </summary>
        private void DriveNavigationManager_ConnectedDrivesRefreshed(object sender, System.EventArgs e)
        {
            ThreadUtil.ExecuteInUiThread(() =>
            {
                drives = driveNavigationManager.Drives;

                // Show only the selected drive info
                Drive = drives.Count > 0 ? drives[0] : null;

                if (Drive != null)
                {
                    // The service's first drive is cast with as, so a drive that is not an
                    // IActiveDrive is passed as null.
                    driveService.ChangeActiveDrive(driveService.GetFirstDrive() as IActiveDrive);
                }
                else if (!driveNavigationViewModelAux.IsFb14DriveConnected)
                {
                    driveNavigationViewModelAux.NoDriveFoundDialogProviderShow();
                }

                // Closed before the count check so the progress dialog is not left open under the
                // too-many-drives dialog.
                CloseProgressDialog();

                CheckDriveCountAndLauchTooManyDrivesDialog();

                var activeDrive = driveService.GetActiveDrive();

                if (activeDrive != null && activeDrive.IsUserAuthenticated)
                {
                    StartParameterBrowser();
                }
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Runs on the UI thread; clears the selection and any progress dialog.
        /// </summary>
        private void DriveNavigationManager_Disconnected(object sender, System.EventArgs e)
        {
            ThreadUtil.ExecuteInUiThread(() =>
            {
                Drive = null;
                CloseProgressDialog();
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Ignored in the Entry edition; otherwise the selection is cleared and a refresh is
        /// requested with false, unlike the true passed by RefreshDrives, and without a progress
        /// dialog.
        /// </summary>
        private void Drive_DriveConnectionFailure(object sender, Core.Lib.Events.DriveConnectionFailureEventArgs e)
        {
            if (Core.Lib.Utils.FactoryInstanceContainer.ApplicationMode == DriveUserVersion.Entry)
                return;

            Drive = null;
            driveNavigationManager.RefreshConnectedDrives(false);
        }

        /// <summary>
        /// Only Drive is re-raised; other bound text is not notified here.
        /// </summary>
        private void LocalizationProvider_LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            FirePropertyChanged(new[] { nameof(Drive) });
        }

        /// <summary>
        /// A locked tab (true) disables refresh.
        /// </summary>
        private void OnIsTabActiveChanged(bool isLocked)
        {
            IsRefreshEnabled = !isLocked;
        }

        /// <summary>
        /// Raised on the UI thread so command-bound controls update there whatever thread changed
        /// IsRefreshEnabled; refreshDriveListCommand must already exist, i.e. Load must have run.
        /// </summary>
        private void RaiseRefreshDriveListCanExecuteChanged()
        {
            ThreadUtil.ExecuteInUiThread(() => refreshDriveListCommand.RaiseCanExecuteChanged(), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Tracks whether a Bluetooth scan is running and notifies bindings.
        /// </summary>
        private void DriveService_BluetoothScanChanged(object sender, BluetoothScanChangedEventArgs e)
        {
            IsBluetoothRescanning = e.HasScanStarted;
            OnPropertyChanged(nameof(IsBluetoothRescanning));
        }

        /// <summary>
        /// Connectivity status is checked before the scan is started through the drive service.
        /// </summary>
        private void RefreshBluetoothDeviceListExecuteHandler()
        {
            bluetoothDriveNavigationViewModel.CheckBluetoothConnectivityStatus();

            // Refresh the Bluetooth-Panelbuses
            driveService.ScanBluetoothDevices();
        }

        private void ScanBluetoothDevicesExecuteHandler(object a)
        {
            var bluetoothDevice = (IBluetoothDrive)a;

            bluetoothDriveNavigationViewModel.ScanBluetoothDevices(bluetoothDevice);
        }

        /// <summary>
        /// Forwards the cast device to the Bluetooth view model.
        /// </summary>
        private void SelectBluetoothPanelBusDeviceExecuteHandler(object a)
        {
            var bluetoothDevice = (IBluetoothDrive)a;
            bluetoothDriveNavigationViewModel.SelectBluetoothPanelBusDevice(bluetoothDevice);
        }

        /// <summary>
        /// Forwards the device with true as the second argument.
        /// </summary>
        private void ShowBluetoothDeviceExecuteHandler(object a)
        {
            bluetoothDriveNavigationViewModel.ShowBluetoothDevice((IBluetoothDrive)a, true);
        }

        /// <summary>
        /// Shown modally, so the handler returns only after the window is closed.
        /// </summary>
        private void ShowBluetoothInfoDialogHandler()
        {
            var pairingInfoWindow = new PairInstruction(localizationProvider);
            pairingInfoWindow.ShowDialog();
        }

        /// <summary>
        /// Any open dialog is closed first, so only one exists. The dialog has no progress bar and
        /// no cancel button and waits until rendering finishes.
        /// </summary>
        private void ShowProgressDialog(string description)
        {
            if (progressDialog != null)
            {
                CloseProgressDialog();
            }

            progressDialog = new ProgressDialog(false, localizationProvider)
            {
                ProgressBarVisibility = Visibility.Hidden,
                CancelButtonVisibility = Visibility.Collapsed,
                Description = description,
                WaitUntilRenderFinished = true
            };

            progressDialog.CreateCustomWindow();
        }

        /// <summary>
        /// Launches the parameter browser only for a selected drive that is connected and
        /// authenticated; if the factory returns no state nothing opens. The state is serialized
        /// and handed to the workspace manager with the module name and a tab title.
        /// </summary>
        private void StartParameterBrowser()
        {
            if (Drive == null || !Drive.IsConnected || !Drive.IsUserAuthenticated)
                return;

            var parameterBrowserState = driveNavigationViewModelAux.ParameterBrowserStateFactoryCreate(Drive.Name, Drive.Channel, Drive.DriveNode);

            if (parameterBrowserState == null)
                return;

            var serializedState = ClassSerializer.Serialize(parameterBrowserState);
            var title = Drive.Name;

            // The Pro edition adds channel and node to the tab title to tell apart drives that
            // share a name.
            if (Core.Lib.Utils.FactoryInstanceContainer.ApplicationMode == DriveUserVersion.Pro)
            {
                // Example: drive "Pump" on channel 1, node 3 gives the title "Pump (1, 3)".
                title = Drive.Name + " (" + Drive.Channel.ToString() + ", " + Drive.DriveNode.ToString() + ")";
            }

            driveNavigationViewModelAux.WorkspaceManagerLaunchModuleView("ParameterBrowserModuleV2", serializedState, title);
        }

        #endregion
        #endregion
    }
}
