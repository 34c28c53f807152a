/*
 * Manages the FB-14 fault-fixing (service pack) and drive recovery windows for connected drives.
 * Initialize resolves the services, subscribes to drive and event-aggregator events, checks the
 * active drive once and, in localhost mode with an FB-14 drive connected, opens the recovery
 * window. A change of active drive is moved onto the UI thread, sets UpdateDriverOnView and checks
 * the drive again; the next activation of the firmware module window then brings that drive's
 * fault fixing window forward and clears the flag. A successful recovery opens the fault fixing
 * window, and a finished service pack upload closes it and starts discovery again. Dispose
 * releases the services and removes the subscriptions.
 */
using Core.Common;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Events.DriveRecovery;
using Core.Lib.Events.ServicePack;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.DriveNavigation;
using Core.Properties;
using Core.UserControls.Dialogs;
using Core.Utils;
using FirmwareManager.Common.Events;
using FirmwareManager.Common.Providers;
using FirmwareManager.DriveRecoveryUserInterface.ViewModels;
using FirmwareManager.FaultFixingUserInterface.ViewModels;
using FirmwareManager.FirmwareLoader;
using FirmwareManager.FSO;

using Microsoft.Practices.Prism.Modularity;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Unity;

namespace FirmwareManager
{
    /// <summary>
    /// The main module for the firmware manager functionality.
    /// </summary>
    [Module(ModuleName = "FirmwareManagerModule")]
    public partial class FirmwareManagerModule : BaseModuleWithWindowActivator
    {
        /// <inheritdoc />
        public override bool CanClose()
        {
            var viewModels = GetTopLevelViewModelsHostedInWindows();
            // A null list counts as closable. A null view model, or one whose view does not
            // implement IViewWithClosing, does not block closing. A single view that returns false
            // from CanClose blocks it.
            return viewModels == null || viewModels.All(vm => !(vm?.View is IViewWithClosing viewWithClosing) || viewWithClosing.CanClose());
        }

        /// <inheritdoc />
        public override void Initialize()
        {
            // These two are resolved first because the startup check further down
            // (DiscoverFB14FaultsOnDrive, through IsDriveInFsoMode) and the recovery window both
            // use them.
            FB14DriverExplorer = Container.Resolve<IFB14DriveExplorer>();
            FaultFixer = Container.Resolve<IFb14FaultChecker>();

            DriveNavigationManager = Container.Resolve<IDriveNavigationManager>();
            if (DriveNavigationManager != null)
            {
                // The handler closes the recovery window once no FB-14 drive is connected; Dispose
                // removes it.
                DriveNavigationManager.ConnectedDrivesRefreshed += OnConnectedDrivesRefreshed;
            }

            base.Initialize();

            // Initialize the services that handle starting and showing the view and viewmodel
            // pack and firmware loader
            FirmwareLoaderLauncher = Container.Resolve<IFirmwareLoaderLauncher>();
            // Both launchers get the module name and the same WindowActivator.
            // GetTopLevelViewModelsHostedInWindows gathers their active view models for CanClose.
            FirmwareLoaderLauncher.Initialize(ModuleName, WindowActivator);

            // New Service Pack-Loader
            FirmwareLoaderFsoLauncher = Container.Resolve<IFsoFirmwareLoaderLauncher>();
            FirmwareLoaderFsoLauncher.Initialize(ModuleName, WindowActivator);

            // Startup check of the active drive; it is skipped while a recovery window already
            // exists.
            DiscoverFB14FaultsOnDrive();

            if (Fb14DriveService.IsFb14DriveConnected)
            {
                // The connected FB-14 drive is cast directly to SerialPortDevice and handed to
                // recovery, which only proceeds in localhost mode.
                DiscoverDeviceAsync((SerialPortDevice)Fb14DriveService.Drive);
            }

            eventAggregator?.GetEvent<DriveRecoveryRequestEvent>()
                ?.Subscribe(OnDriveRecoveryRequestReceived);

            // watch the active drive to see when we need to contact service 
            DriveService.ActiveDriveChanged += ActiveDriveChanged;

            var iniFilePath = FileSystem.Path.Combine(ApplicationFolders.PublicDocumentsDriveWare, "SecretInit.INI");

            // The status view is shown only when the ini file loads and the key holds the enabled
            // value; if loading fails, the key is never read because && short-circuits.
            if (IniFileHandler.Load(iniFilePath)
                && IniFileHandler.Get(FirmwareFilePathKey, ScanForDrivesKeyName) == ScanForDrivesEnabledValue)
            {
                ShowDriverStatus();
            }
        }

        /// <summary>
        /// Safely validates whether a drive is in a valid state
        /// and has <seealso cref="ComPort.IsValid"/>.
        /// </summary>
        /// <param name="drive">Instance of Drive</param>
        /// <returns>State of validity</returns>
        protected internal static bool IsConnectionToDriveValid(IUiDrive drive)
        {
            string chanNode;
            // A null drive, null properties or null channel address all build the ComPort from an
            // empty string, so the result comes from ComPort.IsValid rather than from a
            // NullReferenceException.
            var port = (chanNode = drive?.DriveProperties?.ChannelAddress) == null
                ? new ComPort(string.Empty)
                : new ComPort(chanNode);

            return port.IsValid;
        }

        /// <summary>
        /// Reads the service pack status of the drive at the given channel and node.
        /// </summary>
        protected internal ServicePackStatus GetServicePackStatus(int channel, int node)
        {
            ServicePackStatus status;

            try
            {
                // This is a direct cast: if GetDrive returns something that is not an IUiDrive,
                // the InvalidCastException is caught below, logged, and the default status is
                // returned.
                var drive = (IUiDrive)DriveService.GetDrive(channel, node);
                if (drive == null)
                {
                    status = default;
                }
                else
                {
                    status = FaultFixer.ReadStatus(drive);
                }
            }
            catch (Exception ex)
            {
                LoggerService.Error(ex.ToString());
                // Failures become the default status, so ServicePackCheckStatus still publishes a
                // reply for the request.
                status = default;
            }

            return status;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Each reference is checked and then nulled, so a second Dispose call skips what was
            // already released.
            if (FirmwareLoaderFsoLauncher != null)
            {
                FirmwareLoaderFsoLauncher.Dispose();
                FirmwareLoaderFsoLauncher = null;
            }

            if (DriveNavigationManager != null)
            {
                DriveNavigationManager.ConnectedDrivesRefreshed -= OnConnectedDrivesRefreshed;
                DriveNavigationManager = null;
            }

            if (DriveService != null)
            {
                DriveService.ActiveDriveChanged -= ActiveDriveChanged;
                DriveService = null;
            }

            if (FB14DriverExplorer != null)
            {
                FB14DriverExplorer.Dispose();
                FB14DriverExplorer = null;
            }

            if (FirmwareLoaderLauncher != null)
            {
                FirmwareLoaderLauncher.Dispose();
                FirmwareLoaderLauncher = null;
            }

            if (eventAggregator != null)
            {
                // Removes the recovery subscription made in Initialize and the three made in
                // InitializeAnnounceFb14Modules.
                eventAggregator.GetEvent<DriveRecoveryRequestEvent>()
                    ?.Unsubscribe(OnDriveRecoveryRequestReceived);

                eventAggregator.GetEvent<WindowActivatedEvent>()
                    ?.Unsubscribe(OnWindowActivated);

                eventAggregator.GetEvent<ServicePackCheckStatusEvent>()
                    ?.Unsubscribe(ServicePackCheckStatus);

                eventAggregator.GetEvent<ServicePackInstallationRequestEvent>()
                    ?.Unsubscribe(ServicePackInstallationStatus);
            }

            if (FaultFixer != null)
            {
                FaultFixer.Dispose();
                FaultFixer = null;
            }

            // The base class is disposed last, after this module has released its own services and
            // handlers.
            base.Dispose(disposing);
        }

        /// <inheritdoc />
        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            base.OnLanguageChanging(sender, e);
        }

        private static bool IsLocalHost()
        {
            // Gates drive recovery in DiscoverDeviceAsync.
            return InstanceContainer.ConnectionOptions == ConnectionEnum.LocalHost;
        }

        /// <summary>
        /// Brings the fault fixing window of the active drive to the front once
        /// after the active drive changed and the firmware view is activated.
        /// </summary>
        private void OnWindowActivated(string msg)
        {
            // Four guards in order: an active drive, a message equal to the firmware group module
            // name, the FSO program, and a set UpdateDriverOnView. The flag is cleared only when
            // all four pass, so an activation of another module's window leaves it set for the
            // next firmware activation.
            var activeDrive = (IActiveDrive)ActiveDriveService?.ActiveDrive;
            if (activeDrive == null)
                return;

            if (msg != InstanceContainer.FirmwareGroup.ModuleName)
                return;

            if (GlobalInfo.Program != ProgramType.FSO)
                return;

            if (!UpdateDriverOnView)
                return;

            // An existing window is only brought forward here; none is created.
            if (WindowActivator.IsExist<FaultFixingViewModel>(
                    activeDrive.Name, activeDrive.Channel, activeDrive.DriveNode))
            {
                WindowActivator.ActivateWindow<FaultFixingViewModel>(
                    activeDrive.Name, activeDrive.Channel, activeDrive.DriveNode, string.Empty, null, null);
            }

            UpdateDriverOnView = false;
        }

        /// <summary>
        /// Determines whether a drive is running in FB-14 mode,
        /// and therefore accepts the reception of FSO packets.
        /// </summary>
        /// <param name="device">The drive to check</param>
        private bool IsDriveInFsoMode(IUiDrive device)
        {
            bool state;

            // An invalid connection returns false without querying the fault checker.
            if (!IsConnectionToDriveValid(device))
            {
                return false;
            }

            try
            {
                bool faultFixingActive = FaultFixer.IsFb14Active(device);

                // FB-14 is active but the settings mark a Bluetooth connection: the user gets the
                // service pack message and false is returned, so no fault fixing window opens.
                if (faultFixingActive && Settings.Default.BluetoothConnection)
                {
                    ShowMessageBox();
                    state = false;
                }
                else
                {
                    state = faultFixingActive;
                }
            }
            catch (Exception ex)
            {
                // Errors from the fault checker are logged and treated as not being in FSO mode.
                LoggerService.Error(ex.ToString());
                state = false;
            }

            return state;
        }

        /// <summary>
        /// Closes the drive recovery window if it allows to be closed.
        /// </summary>
        private void CloseDriveRecoveryUi()
        {
            var viewModel = WindowActivator.GetViewModel<DriveRecoveryViewModel>(DriveRecoveryWindowName);
            // The window stays open when it is missing or when the view model disables closing;
            // the finished handler is detached only when the window is actually closed.
            if (viewModel == null || !viewModel.IsCloseEnabled)
            {
                return;
            }

            viewModel.DriveRecoveryFinished -= OnDriveRecoveryFinished;
            WindowActivator.CloseWindow<DriveRecoveryViewModel>(DriveRecoveryWindowName);
        }

        /// <summary>
        /// Closes the fault fixing window of a drive unless it already shows the given drive.
        /// </summary>
        private void CloseFaultFixingUi(IUiDrive drive)
        {
            if (drive == null)
            {
                return;
            }

            var viewModel = WindowActivator.GetViewModel<FaultFixingViewModel>(drive.Name, drive.Channel, drive.DriveNode);
            if (viewModel == null)
            {
                return;
            }

            // The handler is detached before the same-drive check, so a window kept open is
            // unsubscribed too; ActivateFaultFixingUi, called next in CheckFB14FaultsOnDrive,
            // subscribes it again.
            viewModel.ServicePackUploadFinished -= OnServicePackUploadFinished;

            // A window already holding an equal drive is kept; one holding another drive under the
            // same key is closed, but only if its view model allows it.
            if (Equals(viewModel.Drive, drive))
            {
                return;
            }

            if (viewModel.CanClose)
            {
                WindowActivator.CloseWindow<FaultFixingViewModel>(viewModel);
            }
        }

        private void ShowDriverStatus()
        {
            LoggerService.Debug("Showing driver status view");
            UpdateDriverStatusView(true);
        }

        private IList<IViewModel> GetTopLevelViewModelsHostedInWindows()
        {
            // Fault fixing windows plus the active view models of each launcher still present;
            // Dispose nulls the launchers.
            var faultFixingViewModels = WindowActivator.GetViewModels<FaultFixingViewModel>();
            var viewModels = new List<IViewModel>();
            viewModels.AddRange(faultFixingViewModels);

            if (FirmwareLoaderLauncher != null)
            {
                viewModels.AddRange(FirmwareLoaderLauncher.GetActiveViewModels());
            }

            if (FirmwareLoaderFsoLauncher != null)
            {
                viewModels.AddRange(FirmwareLoaderFsoLauncher.GetActiveViewModels());
            }

            return viewModels;
        }

        /// <summary>
        /// Opens the drive recovery window. When no device is given, a drive with
        /// FB-14 active is discovered first.
        /// </summary>
        private async void ShowDriveRecoveryAsync(SerialPortDevice initialDevice)
        {
            // Only one recovery window exists at a time, keyed by DriveRecoveryWindowName.
            if (WindowActivator.IsExist<DriveRecoveryViewModel>(DriveRecoveryWindowName))
            {
                return;
            }

            var device = initialDevice;
            // Both a null device and the SerialPortDevice.Empty instance trigger discovery of a
            // drive with FB-14 active.
            if (device == null || ReferenceEquals(device, SerialPortDevice.Empty))
            {
                device = await FB14DriverExplorer.DiscoverDriveWithFB14ActiveAsync();
            }

            // The initializer resolves an IFB14DriveExplorer from the container rather than
            // passing the module's field. It returns false when the view model is not a
            // DriveRecoveryViewModel.
            var viewModel = WindowActivator.ActivateWindow<DriveRecoveryViewModel>(
                DriveRecoveryWindowName,
                "DriveRecoveryWindowTitle",
                true,
                (IViewModel recoveryViewModel, ref string translationKey) =>
                    (recoveryViewModel as DriveRecoveryViewModel)?.Initialize(Container.Resolve<IFB14DriveExplorer>(), device) ?? false,
                null);

            if (viewModel != null)
            {
                // Subscribed only when a view model came back; CloseDriveRecoveryUi detaches it.
                viewModel.DriveRecoveryFinished += OnDriveRecoveryFinished;
            }
        }

        private void ActivateFaultFixingUi(string driveName, int channel, int node)
        {
            // UpdateFaultFixingViewModel acts as the initializer and reports the view model's
            // IsValid.
            var viewModel = WindowActivator.ActivateWindow<FaultFixingViewModel>(
                driveName,
                channel,
                node,
                "FaultFixingWindowTitle",
                UpdateFaultFixingViewModel,
                null);

            if (viewModel != null)
            {
                viewModel.ServicePackUploadFinished += OnServicePackUploadFinished;
            }
        }

        private void OnConnectedDrivesRefreshed(object sender, EventArgs e)
        {
            // While an FB-14 drive stays connected, the recovery window is left open.
            if (Fb14DriveService.IsFb14DriveConnected)
            {
                return;
            }

            CloseDriveRecoveryUi();
        }

        /// <summary>
        /// Closes the drive recovery window and opens the fault fixing window
        /// of the active drive once the recovery has finished.
        /// </summary>
        private void OnDriveRecoveryFinished(object sender, ProgressStateEventArgs e)
        {
            // The recovery window is closed on any outcome, if it allows it. The fault fixing
            // window opens only when there is an active drive and the state is Succeeded.
            CloseDriveRecoveryUi();

            var activeDrive = (IActiveDrive)ActiveDriveService.ActiveDrive;
            if (activeDrive == null)
            {
                return;
            }

            if (e.ProgressState != ProgressState.Succeeded)
            {
                return;
            }

            ActivateFaultFixingUi(activeDrive.Name, activeDrive.Channel, activeDrive.DriveNode);
        }

        private void OnDriveRecoveryRequestReceived(DriveRecoveryRequestEventArgs requestEventArgs)
        {
            // Null arguments give a null device, which ShowDriveRecoveryAsync treats as a request
            // to discover one.
            DiscoverDeviceAsync(requestEventArgs?.Device);
        }

        /// <summary>
        /// Triggered by the ActiveDriveChanged event; refreshes the fault fixing
        /// state of the active drive on the UI thread.
        /// </summary>
        private void ActiveDriveChanged(object sender, EventArgs e)
        {
            // Moved to the UI thread because the refresh opens and closes windows.
            ThreadUtil.ExecuteInUiThread(RefreshFaultFixingUi, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Reads the service pack status of the drive of the request and publishes it.
        /// </summary>
        private void ServicePackCheckStatus(DriveEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // The status is the default when the drive is missing or the read fails. It is still
            // published with the original arguments so subscribers can match it to their request.
            var status = GetServicePackStatus(e.Channel, e.Node);

            eventAggregator?.GetEvent<ServicePackStatusEvent>()
                .Publish(new ServicePackStatusEventArgs(status, e));
        }

        /// <summary>
        /// Used to instruct the Service Pack Installation to load
        /// </summary>
        private void ServicePackInstallationStatus(DriveEventArgs servicePackInstallationRequest)
        {
            if (servicePackInstallationRequest == null)
            {
                return;
            }

            // The drive may be null; IsConnectionToDriveValid accepts null, so a missing drive
            // ends with the message box.
            var drive = (IUiDrive)DriveService.GetDrive(servicePackInstallationRequest.Channel, servicePackInstallationRequest.Node);

            if (!IsConnectionToDriveValid(drive))
            {
                ShowMessageBox();
                return;
            }

            CheckFB14FaultsOnDrive(drive);
        }

        private void OnServicePackUploadFinished(object sender, ProgressStateEventArgs e)
        {
            var viewModel = sender as FaultFixingViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Detached on the first notification, whatever its state. Only a Finished state closes
            // the window and restarts discovery.
            viewModel.ServicePackUploadFinished -= OnServicePackUploadFinished;

            if (e.ProgressState != ProgressState.Finished)
            {
                return;
            }

            WindowActivator.CloseWindow<FaultFixingViewModel>(viewModel);
            // A null device makes the recovery window (localhost only) discover a drive with FB-14
            // active first.
            DiscoverDeviceAsync(null);
        }

        private void UpdateDriverStatusView(bool isHidden)
        {
            LoggerService.Debug(string.Format(CultureInfo.InvariantCulture, "IsFB14DriverStatusHidden toggled, not updating status view ({0})", isHidden));
            var eventArgs = new ContentActiveEventArgs();
            // IsActive takes the isHidden argument; ShowDriverStatus passes true.
            eventArgs.IsActive = isHidden;
            eventAggregator.GetEvent<FirmwareViewLoadedEvent>().Publish(eventArgs);
        }

        private void ShowMessageBox()
        {
            var messageBody = LocalizationProvider.GetTranslation("ServicePackUpdateMessage");
            // The header stays null if no translation is returned; otherwise it is upper-cased
            // with the invariant culture.
            var messageHeader = LocalizationProvider.GetTranslation("UpdateLabSatTranslationKey")
                ?.ToUpper(CultureInfo.InvariantCulture);

            // The dialog is a message window with only an OK button.
            Messenger.Show(
                DialogType.MessageWindow,
                new DialogConfiguration(
                    messageBody,
                    messageHeader,
                    new Guid("fb2c6c1f-1130-4717-8b93-b68c8079ee1e"),
                    MessageBoxButton.OK,
                    null,
                    null,
                    default(ContentDisplayMethod),
                    null,
                    null,
                    null),
                null,
                null);
        }

        /// <summary>
        /// Starts listening for window activation and service pack requests.
        /// </summary>
        private void InitializeAnnounceFb14Modules()
        {
            // Dispose removes each of these subscriptions.
            eventAggregator?.GetEvent<WindowActivatedEvent>()?.Subscribe(OnWindowActivated);
            eventAggregator?.GetEvent<ServicePackCheckStatusEvent>()?.Subscribe(ServicePackCheckStatus);
            eventAggregator?.GetEvent<ServicePackInstallationRequestEvent>()?.Subscribe(ServicePackInstallationStatus);
        }

        /// <summary>
        /// Starts the drive recovery only if the app runs in 'localhost' mode.
        /// </summary>
        private void DiscoverDeviceAsync(SerialPortDevice serialPortDevice = null)
        {
            // Outside localhost mode no recovery window is opened, whatever device is given.
            if (!IsLocalHost())
                return;

            ShowDriveRecoveryAsync(serialPortDevice);
        }

        private void CheckFB14FaultsOnDrive(IUiDrive drive)
        {
            if (drive == null)
            {
                return;
            }

            // A drive must pass the connection check and the FB-14 check. An existing window for a
            // different drive instance is closed before the window is activated.
            if (!IsDriveInFsoMode(drive))
            {
                return;
            }

            CloseFaultFixingUi(drive);
            ActivateFaultFixingUi(drive.Name, drive.Channel, drive.DriveNode);
        }

        /// <summary>
        /// Detects whether the active drive is able to handle
        /// service pack updates - aka fault fixing.
        /// </summary>
        private void DiscoverFB14FaultsOnDrive()
        {
            // While a recovery window is open the check is skipped; after a successful recovery
            // OnDriveRecoveryFinished opens the fault fixing window itself.
            if (WindowActivator.IsExist<DriveRecoveryViewModel>(DriveRecoveryWindowName))
            {
                return;
            }

            // A null ActiveDriveService or active drive passes null, which CheckFB14FaultsOnDrive
            // returns on.
            CheckFB14FaultsOnDrive((IUiDrive)ActiveDriveService?.ActiveDrive);
        }

        private bool UpdateFaultFixingViewModel(IViewModel viewModel, ref string translationKey)
        {
            var faultFixingViewModel = viewModel as FaultFixingViewModel;
            if (faultFixingViewModel == null)
            {
                return false;
            }

            // Anything that is not a FaultFixingViewModel yields false.
            return faultFixingViewModel.IsValid;
        }

        private void RefreshFaultFixingUi()
        {
            // The flag is set before the check so that the next firmware window activation, in
            // OnWindowActivated, brings the active drive's fault fixing window forward once.
            UpdateDriverOnView = true;
            DiscoverFB14FaultsOnDrive();
        }
    }
}
