/*
 * Keeps the list of Bluetooth drives for drive navigation, and turns drive-service and
 * event-aggregator callbacks into drive state, notifications, dialogs and its own events. The
 * constructor checks connectivity on a background task and registers five drive-service callbacks
 * and two aggregator events. During pairing, authentication start disables Connect on every drive.
 * Authentication end finds the connected drive at the reported index, converts the device on the
 * UI dispatcher, raises the connected event, attaches the drive to the navigation manager and
 * publishes a device-added event. A PIN failure restores the drives and shows a help dialog. A
 * lock-guarded per-drive counter, pruned whenever the list is replaced, limits how often
 * weak-signal reconnect notices appear.
 */
using Core.Bluetooth;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.UserControls.NotificationBoxServices;
using Core.UserControls.Dialogs;
using Core.UserControls.NotificationBoxServices;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.DriveNavigation.ViewModel
{
    public class BluetoothDriveNavigationViewModel : IBluetoothDriveNavigationViewModel
    {
        #region Private Members

        /// <summary>
        /// Compared with a drive's count before it is incremented, so a notice is allowed again
        /// only on the sixth weak-signal report for that drive.
        /// </summary>
        private const uint MaximumConnectionRetryCount = 4;
        private const string HelpListItemPrefix = " - ";

        /// <summary>
        /// Per-drive count of weak-signal connection reports after the first one. It is read and
        /// written only under connectionAttemptLock.
        /// </summary>
        private readonly Dictionary<IBluetoothDrive, uint> failedConnectionAttempts;
        private readonly IDriveNavigationManager driveNavigationManager;
        private readonly IEventAggregator eventAggregator;
        private readonly ILocalizationProvider localizationProvider;
        private readonly IMessageWindowService messageWindowService;
        private readonly object connectionAttemptLock = new object();
        private readonly INotificationBoxViewModel notificationBoxViewModel;
        private bool areBluetoothDevicesLoaded;
        private ObservableCollection<IBluetoothDrive> bluetoothDevices;
        private IBluetoothDrive currentlySelectedPanelBusDevice;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BluetoothDriveNavigationViewModel"/> class.
        /// </summary>
        public BluetoothDriveNavigationViewModel(IDriveService driveService, INotificationBoxViewModel notificationBoxViewModel, ILocalizationProvider localizationProvider, IDriveNavigationManager driveNavigationManager, IEventAggregator eventAggregator, IMessageWindowService messageWindowService)
        {
            this.notificationBoxViewModel = notificationBoxViewModel;
            this.localizationProvider = localizationProvider;
            this.driveNavigationManager = driveNavigationManager;
            this.eventAggregator = eventAggregator;
            this.messageWindowService = messageWindowService;

            failedConnectionAttempts = new Dictionary<IBluetoothDrive, uint>();

            // The connectivity check runs on the thread pool, so the constructor returns before
            // any Bluetooth-disabled warning is queued.
            Task.Run(() => CheckBluetoothConnectivityStatus());

            if (driveService != null)
            {
                // The handlers are matched by position: PIN-code failure, authentication start,
                // authentication end, failed connection attempt, then scan progress.
                driveService.SubscribeToBluetoothEvents(
                    UpdateUIAfterSetPinCode,
                    UpdateUIOnAuthenticationStarted,
                    UpdateUIAfterAuthentication,
                    NotifyConnectionAttemptFailed,
                    BluetoothDeviceService_BluetoothScanChanged);
            }

            // With a null aggregator neither subscription is made, and both handlers stay silent.
            this.eventAggregator?.GetEvent<BluetoothDevicesNotFoundEvent>().Subscribe(OnBluetoothDevicesNotFound);

            eventAggregator?.GetEvent<BluetoothConnectionEvent>().Subscribe(OnBluetoothConnectionChanged);
        }

        #endregion

        #region IBluetoothDriveViewModel

        /// <inheritdoc />
        public event EventHandler BluetoothDevicesLoadedEventHandler;

        /// <inheritdoc />
        public event EventHandler<ConnectedBluetoothDriveEventArgs> BluetoothDriveIsConnectedEventHandler;

        /// <inheritdoc />
        public event EventHandler<BluetoothScanChangedEventArgs> BluetoothScanOngoingEventHandler;

        /// <inheritdoc />
        public bool AreBluetoothDevicesLoaded
        {
            get => areBluetoothDevicesLoaded;
            private set
            {
                areBluetoothDevicesLoaded = value;
                // Raised with null event args on every assignment, even when the value is
                // unchanged.
                BluetoothDevicesLoadedEventHandler?.Invoke(this, null);
            }
        }

        /// <inheritdoc />
        public ObservableCollection<IBluetoothDrive> BluetoothDevices
        {
            get => bluetoothDevices;
            set
            {
                // A null list is stored as is, but the loaded flag, subscriptions and counters
                // keep their previous state.
                bluetoothDevices = value;
                if (bluetoothDevices != null)
                {
                    // An empty list sets the flag to false, so listeners still receive the loaded
                    // event.
                    AreBluetoothDevicesLoaded = bluetoothDevices.Count > 0;
                    foreach (var device in bluetoothDevices)
                    {
                        // Every device must implement INotifyPropertyChanged, or the cast throws
                        // InvalidCastException.
                        INotifyPropertyChanged deviceToSubscribe = (INotifyPropertyChanged)device;
                        // Removing before adding leaves exactly one subscription when the same
                        // device object appears in consecutive lists.
                        deviceToSubscribe.PropertyChanged -= DeviceDriveOnPropertyChangedHandler;
                        deviceToSubscribe.PropertyChanged += DeviceDriveOnPropertyChangedHandler;
                    }

                    var btDevicesList = bluetoothDevices.ToList();
                    // Counters of drives missing from the new list are dropped, so a drive that
                    // reappears starts again with a first-time notice.
                    var failedConnectionAttemptsToRemove = failedConnectionAttempts.Where(x => !btDevicesList.Contains(x.Key)).ToList();
                    lock (connectionAttemptLock)
                    {
                        failedConnectionAttemptsToRemove.ForEach(a => failedConnectionAttempts.Remove(a.Key));
                    }
                }
            }
        }

        /// <inheritdoc />
        public IBluetoothDrive CurrentlySelectedPanelBusDevice
        {
            get => currentlySelectedPanelBusDevice;
            private set => currentlySelectedPanelBusDevice = value;
        }

        /// <inheritdoc />
        public bool IsBluetoothConnection =>
            Properties.Settings.Default.BluetoothConnection && Utils.InstanceContainer.ConnectionOptions == ConnectionEnum.Connect;

        /// <inheritdoc />
        public void CancelBluetoothScan(IBluetoothDrive drive)
        {
            if (drive == null)
            {
                throw new ArgumentNullException(nameof(drive));
            }

            // Cancelling sends the drive's panel back to the PIN-code entry state.
            drive.ScanPanelState = ScanPanelState.PinCode;
        }

        /// <summary>
        /// Checks whether connectivity trough Bluetooth can be started and presents an error message if prerequisites are not fulfilled.
        /// </summary>
        public void CheckBluetoothConnectivityStatus()
        {
            string warningMessageKey = localizationProvider.GetTranslation("BluetoothDisabled");
            BluetoothDeviceUtil.CheckBluetoothConnectivityStatusAndShowWarning(notificationBoxViewModel, warningMessageKey, IsBluetoothConnection);
        }

        /// <inheritdoc />
        public async void ScanBluetoothDevices(IBluetoothDrive drive)
        {
            // No search is run here; the panel shows Scanning for a fixed 2000 ms and then moves
            // to the connected-panels state.
            int bluetoothScanTimerInMs = 2000;
            if (drive == null)
            {
                throw new ArgumentNullException(nameof(drive));
            }

            drive.ScanPanelState = ScanPanelState.Scanning;

            await Task.Delay(bluetoothScanTimerInMs);

            drive.ScanPanelState = ScanPanelState.ConnectedPanels;
        }

        /// <inheritdoc />
        public void SelectBluetoothPanelBusDevice(IBluetoothDrive drive)
        {
            if (drive == null)
            {
                throw new ArgumentNullException(nameof(drive));
            }

            // The selection toggles: picking the current device clears IsSelected and the
            // selection, while picking another device selects it and makes it current.
            drive.IsSelected = drive != CurrentlySelectedPanelBusDevice;
            CurrentlySelectedPanelBusDevice = drive.IsSelected ? drive : null;
        }

        /// <inheritdoc />
        public void ShowBluetoothDevice(IBluetoothDrive drive, bool clearPinCode)
        {
            // The whole list is passed so the helper can change PIN-code visibility across all
            // drives, not only the given one.
            BluetoothDeviceUtil.ChangePinCodeInputVisibility(drive, bluetoothDevices, clearPinCode, localizationProvider);
        }

        #endregion

        #region Event Handlers

        private void UpdateUIAfterAuthentication(object sender, BluetoothDeviceAuthenticationEndsEventArgs e)
        {
            // The event carries an index into BluetoothDevices rather than a drive, so drives are
            // matched by their position in the list.
            int selectedIndex = e.SelectedDeviceIndex;
            IDeviceDrive deviceDrive = e.DeviceDrive;
            IBluetoothDrive selectedDrive = null;
            byte signalStrength = 0;

            foreach (IBluetoothDrive drive in BluetoothDevices)
            {
                var deviceIndex = BluetoothDevices.IndexOf(drive);
                // Only a drive that is already connected at that index counts, and its signal
                // strength is forwarded to subscribers.
                if (drive.IsConnected && deviceIndex == selectedIndex)
                {
                    signalStrength = drive.SignalStrength;
                    selectedDrive = drive;
                }

                // Every drive's IsConnectEnabled is reset to null, including the selected one,
                // before the outcome is handled.
                drive.IsConnectEnabled = null;
            }

            // Without a device drive the user gets a critical notice and the method returns with
            // all drives still reset.
            if (deviceDrive == null)
            {
                string connectionAttemptNotPossibleMessage = localizationProvider.GetTranslation("BluetoothConnectionAttemptNotPossibleMessage");
                notificationBoxViewModel.AddMessage(new NotificationBoxMessage(connectionAttemptNotPossibleMessage, MessageType.GenericInfo, DialogType.CriticalInfo), true);
                return;
            }

            // Invoke blocks until the delegate finishes on the dispatcher thread, so conversion,
            // subscriber calls and the manager update happen on the UI thread before the other
            // drives are disabled.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var driveNavDrive = this.driveNavigationManager.ConvertBluetoothDriveToDriveNavigationDrive(deviceDrive);

                // Copying the delegate to a local keeps the null check and the call on the same
                // handler list.
                EventHandler<ConnectedBluetoothDriveEventArgs> driveIsConnectedHandler = BluetoothDriveIsConnectedEventHandler;
                if (driveIsConnectedHandler != null)
                {
                    var eventArgs = new ConnectedBluetoothDriveEventArgs
                    {
                        DriveNavigationDrive = driveNavDrive,
                        SignalStrength = signalStrength
                    };
                    driveIsConnectedHandler(this, eventArgs);
                }

                // The manager's attached drive is set after subscribers are notified, and the
                // device-added event is published after that.
                this.driveNavigationManager.AttachedBluetoothDrive = driveNavDrive;

                var drivePropertyChanged = this.eventAggregator.GetEvent<BluetoothDeviceAddedEvent>();
                drivePropertyChanged.Publish(new DriveNotificationEventArgs { IsBluetoothDrive = true });
            });

            // This needs a connected drive at the reported index; otherwise selectedDrive is null
            // and reading its MacAddress throws. Drives are compared by MAC address, not by
            // reference.
            BluetoothDevices.Where(drive => drive.MacAddress != selectedDrive.MacAddress).ToList().ForEach(drive => drive.IsConnectEnabled = false);
        }

        private void UpdateUIOnAuthenticationStarted(object sender, BluetoothDeviceAuthenticationStartsEventArgs e)
        {
            int selectedIndex = e.SelectedDeviceIndex;

            // Every drive is disabled; the one being authenticated shows the wait text and each
            // other drive shows the PIN-code prompt.
            foreach (IBluetoothDrive drive in BluetoothDevices)
            {
                if (BluetoothDevices.IndexOf(drive) != selectedIndex)
                {
                    drive.IsConnectEnabled = false;
                    drive.ConnectedStatus = localizationProvider.GetTranslation("BluetoothTypePinCode");
                }
                else
                {
                    drive.ConnectedStatus = localizationProvider.GetTranslation("BluetoothWaitForAuthentication");
                    drive.IsConnectEnabled = false;
                }
            }
        }

        private void DeviceDriveOnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IBluetoothDrive drive))
            {
                return;
            }

            // Example: a drive that reports IsConnected with signal strength 1 raises a notice the
            // first time, stays silent on reports two to five, and raises one again on the sixth.
            if ("IsConnected".Equals(e.PropertyName) && drive.IsConnected && drive.SignalStrength < 2 && CheckConnectionRetryCount(drive))
            {
                string message = localizationProvider.GetTranslation("BluetoothReconnectionRequiredForDrive");

                // The translated text is formatted with the drive description as its single
                // argument, using the invariant culture.
                notificationBoxViewModel.AddMessage(new NotificationBoxMessage(string.Format(CultureInfo.InvariantCulture, message, drive.Description), MessageType.GenericInfo, DialogType.CriticalInfo), true);
            }
        }

        /// <summary>
        /// Forwards the bluetooth scan progress information.
        /// </summary>
        /// <param name="sender">Object producing event</param>
        /// <param name="e">Change in the process</param>
        private void BluetoothDeviceService_BluetoothScanChanged(object sender, BluetoothScanChangedEventArgs e)
        {
            // Re-raised with this view model as sender; the scan arguments are passed on
            // unchanged.
            BluetoothScanOngoingEventHandler?.Invoke(this, e);
        }

        /// <summary>
        /// Counts the connection attempts of the given bluetooth drive.
        /// </summary>
        /// <param name="drive">Source of bluetooth connection.</param>
        /// <returns>True for the first attempt and when the count reaches <see cref="MaximumConnectionRetryCount"/>, otherwise false.</returns>
        private bool CheckConnectionRetryCount(IBluetoothDrive drive)
        {
            // The lock serializes these updates with the pruning done in the BluetoothDevices
            // setter.
            lock (connectionAttemptLock)
            {
                // A drive seen for the first time is stored with zero and always allowed.
                if (!failedConnectionAttempts.ContainsKey(drive))
                {
                    failedConnectionAttempts.Add(drive, 0);
                    return true;
                }

                // Post-increment compares the old value: counts 0 to 3 return false, 4 returns
                // true, and every later count returns false.
                if (failedConnectionAttempts[drive]++ != MaximumConnectionRetryCount)
                {
                    return false;
                }
            }

            return true;
        }

        private void NotifyConnectionAttemptFailed(object sender, EventArgs e)
        {
            // Failure is signalled through the success event, with a null drive and zero signal
            // strength.
            EventHandler<ConnectedBluetoothDriveEventArgs> driveIsConnectedHandler = BluetoothDriveIsConnectedEventHandler;
            if (driveIsConnectedHandler == null)
            {
                return;
            }

            // Subscribers can tell a failure from a connection only by the null
            // DriveNavigationDrive.
            var eventArgs = new ConnectedBluetoothDriveEventArgs
            {
                DriveNavigationDrive = null,
                SignalStrength = 0
            };
            driveIsConnectedHandler(this, eventArgs);
        }

        private void UpdateUIAfterSetPinCode(object sender, EventArgs e)
        {
            // Plain EventArgs skip the drive reset, but the help dialog is shown in either case.
            AuthenticationFailedEventArgs args = e as AuthenticationFailedEventArgs;
            if (args != null)
            {
                int selectedIndex = args.SelectedDeviceIndex;
                // Gives the drive at the reported index, or null when the index is outside the
                // list.
                IBluetoothDrive failedDrive = BluetoothDevices.FirstOrDefault(x => BluetoothDevices.IndexOf(x) == selectedIndex);

                foreach (IBluetoothDrive drive in BluetoothDevices)
                {
                    drive.IsConnectEnabled = null;
                }

                if (failedDrive != null)
                {
                    failedDrive.IsConnectEnabled = null;
                    // Only the failed drive gets the PIN-code prompt text again; the others keep
                    // their status.
                    failedDrive.ConnectedStatus = localizationProvider.GetTranslation("BluetoothTypePinCode");
                }
            }

            string okText = localizationProvider.GetTranslation("WindowButtonOK");
            // The text opens with a blank line, then the warning and help message, two extra line
            // breaks, and three dash-prefixed hints, the last without a trailing newline.
            StringBuilder stringBuilder = new StringBuilder(Environment.NewLine);
            string warningMessage = localizationProvider.GetTranslation("PasswordNotAccepted");

            stringBuilder.Append(warningMessage);
            stringBuilder.AppendLine(localizationProvider.GetTranslation("BluetoothHelpMessage"));
            stringBuilder.AppendLine(Environment.NewLine);
            stringBuilder.Append(HelpListItemPrefix);
            stringBuilder.AppendLine(localizationProvider.GetTranslation("BluetoothTryAgain"));
            stringBuilder.Append(HelpListItemPrefix);
            stringBuilder.AppendLine(localizationProvider.GetTranslation("BluetoothHelpMessageIfConnectionIsAlreadyInUse"));
            stringBuilder.Append(HelpListItemPrefix);
            stringBuilder.Append(localizationProvider.GetTranslation("BluetoothExceededMaximumConnectionAttempts"));

            // Shown as a critical-info dialog with a single OK button.
            messageWindowService.ShowDialog(DialogType.CriticalInfo, new DialogConfiguration(stringBuilder.ToString(), okText, new Guid("d9cc5d70-f9b7-4259-ae4f-725f4b53ee8b"), MessageBoxButton.OK));
        }

        private void OnBluetoothConnectionChanged(bool isBluetoothConnectionOn)
        {
            var warningMessageKey = localizationProvider.GetTranslation("BluetoothDisabled");
            // Both the stored setting and the event's on/off flag are passed, so the helper
            // decides whether to warn.
            BluetoothDeviceUtil.ShowBluetoothDisabledWarning(notificationBoxViewModel, warningMessageKey, Properties.Settings.Default.BluetoothConnection, isBluetoothConnectionOn);
        }

        private void OnBluetoothDevicesNotFound(EventArgs e)
        {
            // With the Bluetooth setting off, a device-not-found event is ignored and no notice is
            // added.
            if (!Properties.Settings.Default.BluetoothConnection)
            {
                return;
            }

            string message = localizationProvider.GetTranslation("BluetoothDevicesNotFound");
            notificationBoxViewModel.AddMessage(new NotificationBoxMessage(message, MessageType.BluetoothNoDeviceFound, DialogType.CriticalInfo), true);
        }
        #endregion
    }
}
