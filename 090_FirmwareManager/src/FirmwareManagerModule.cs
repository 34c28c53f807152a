/*
 * Adds firmware-loader, FSO firmware-loader, fault-fixing and drive-recovery windows to a Prism
 * host and decides when each one opens or closes. The constructor stores services and subscribes
 * to aggregator events. Initialize then resolves the helpers, registers the menu entries, tries
 * fault fixing for the active drive, and tries recovery when an Fb14 drive is connected. Fault
 * fixing and recovery hand over to each other: a failed service-pack upload closes fault fixing
 * and tries recovery, and a successful recovery closes recovery and opens fault fixing for the
 * active drive. Dispose undoes the subscriptions and disposes the resolved helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;
using Core.Common;
using Core.Icons;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Events.DriveRecovery;
using Core.Lib.Events.ServicePack;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.DriveNavigation;
using Core.Services;
using Core.UserControls.Dialogs;
using Core.Utils;
using FirmwareManager.Common.Providers;
using FirmwareManager.DriveRecoveryUserInterface.Providers;
using FirmwareManager.DriveRecoveryUserInterface.ViewModels;
using FirmwareManager.FaultFixingUserInterface.ViewModels;
using FirmwareManager.FirmwareLoader;
using FirmwareManager.FSO;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;

namespace FirmwareManager
{
    /// <summary>
    /// The entry point class for the FirmwareManagerModule.
    /// </summary>
    [Module(ModuleName = "FirmwareManagerModule")]
    public class FirmwareManagerModule : BaseModuleWithWindowActivator
    {
        /// <summary>
        /// Resource of menu entry for the Fault Fixing.
        /// </summary>
        public const string FaultFixingMenuEntry = "/FirmwareManager/FaultFixingMenuEntry";

        /// <summary>
        /// Resource of menu entry for the drive recovery.
        /// </summary>
        public const string RecoverDriveMenuEntry = "/Localization/FirmwareManager/RecoverDriveMenuEntry";

        private const string FirmwareLoaderDriveMenuEntry = "/FirmwareManager/FirmwareLoaderDriveMenuEntry";
        /// <summary>
        /// Passed as the position argument of RegisterModuleVisibility for the firmware-loader
        /// navigation entry.
        /// </summary>
        private const int FirmwareLoaderPosition = 190;
        private const string FirmwareLoaderWindowTitle = "/FirmwareManager/FirmwareLoaderWindowTitle";
        private const string FsoFirmwareLoaderMenuItem = "/FirmwareManager/FsoFirmwareLoaderMenuItem";
        private const string FsoFirmwareLoaderWindowTitle = "/FirmwareManager/FsoFirmwareLoaderWindowTitle";
        private const string RecoverDriveWindowTitle = "/FirmwareManager/RecoverDriveWindowTitle";

        /// <summary>
        /// Matches "COM" plus digits as a whole word: "COM3" and "COM12:" match, while "COM",
        /// "XCOM3" and "COM3A" do not.
        /// </summary>
        private static readonly Regex serialPortPattern = new Regex(@"\bCOM\d+\b", RegexOptions.Compiled);
        private readonly IActiveDriveService activeDriveService;
        /// <summary>
        /// Read-only and shared by every recovery-window call, so IsExist, GetViewModel,
        /// ActivateWindow and CloseWindow all address one single recovery window.
        /// </summary>
        private readonly string driveRecoveryWindowIdentifier = string.Empty;
        private readonly IEventAggregator eventAggregator;
        private readonly IFb14DriveService fb14DriveService;
        private readonly IGlobalInfo globalInfo;
        private readonly ICustomLogger logger;
        private readonly IMenuBar menuBar;
        private readonly IMessageWindowService messageWindowService;
        private IDriveNavigationManager driveNavigationManager;
        private IDriveService driveService;
        private IFB14DriveExplorer fb14DriveExplorer;
        private IFb14FaultChecker fb14FaultChecker;
        private string firmwareLoaderNavigationItemIdentifier;
        private IFsoUpdateDriveSelector fsoUpdateDriveSelector;
        /// <summary>
        /// Created only outside CcpExpert; otherwise it stays null.
        /// </summary>
        private DelegateCommand<object> launchFsoFirmwareLoader;

        /// <summary>
        /// Starts true and is set back to true on each active-drive change. BringFaultFixingToTop
        /// clears it, so the fault-fixing window is raised at most once per active drive.
        /// </summary>
        private bool faultFixingToTop = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareManagerModule"/> class.
        /// </summary>
        /// <param name="container">The dependency injection container.</param>
        /// <param name="localizationProvider">The localization provider.</param>
        /// <param name="driveNavigationRegisterCallback">The expert view callback provider service.</param>
        /// <param name="windowActivator">The window activator service.</param>
        /// <param name="iconService">The icon registering service.</param>
        /// <param name="logger">The logger service.</param>
        /// <param name="driveService">The drive service.</param>
        /// <param name="activeDriveService">The active drive servicer.</param>
        /// <param name="eventAggregator">The evnet aggregator</param>
        /// <param name="messageWindowService">The service for passing messages to users.</param>
        public FirmwareManagerModule(IUnityContainer container, ILocalizationProvider localizationProvider,
            IDriveNavigationRegisterCallback driveNavigationRegisterCallback, IWindowActivator windowActivator,
            IIconService iconService, ICustomLogger logger, IDriveService driveService,
            IActiveDriveService activeDriveService, IGlobalInfo globalInfo, IEventAggregator eventAggregator,
            IMessageWindowService messageWindowService, IFb14DriveService fb14DriveService, IMenuBar menuBar) :
            base(container, localizationProvider, driveNavigationRegisterCallback, windowActivator,
                iconService, "FirmwareManagerModule")
        {
            this.menuBar = menuBar;
            this.fb14DriveService = fb14DriveService;
            this.driveService = driveService;
            this.activeDriveService = activeDriveService;
            this.logger = logger;
            this.globalInfo = globalInfo;
            this.eventAggregator = eventAggregator;
            this.messageWindowService = messageWindowService;
            // Subscribing here means aggregator events can arrive before Initialize has resolved
            // fb14FaultChecker. In that case the checker calls throw inside their try blocks and
            // are logged, giving Unknown or false.
            SubscribeWindowChangedEvent();
            // Added in the constructor, so it is already in the container when Initialize resolves
            // the explorer, fault checker, navigation manager and selector from it.
            Container.AddNewExtension<FirmwareManagerBootstrapperExtension>();
        }

        /// <summary>
        /// Confirms that modules can close, e.g. no firmware update in progress.
        /// </summary>
        /// <returns>Whether modules can close.</returns>
        public override bool CanClose()
        {
            IList<IDriveViewModel> viewModels = GetViewModels();
            if (viewModels == null)
            {
                return true;
            }

            // Only views implementing IViewWithClosing can veto. Null entries and other views
            // count as closable, and an empty list yields true. All stops at the first view that
            // refuses.
            return viewModels.All(q => (q?.View as IViewWithClosing)?.CanClose.Invoke() ?? true);
        }

        /// <summary>
        /// Initializes the <see cref="FirmwareManagerModule"/>.
        /// </summary>
        public override void Initialize()
        {
            fb14DriveExplorer = Container.Resolve<IFB14DriveExplorer>();
            fb14FaultChecker = Container.Resolve<IFb14FaultChecker>();

            driveNavigationManager = Container.Resolve<IDriveNavigationManager>();
            if (driveNavigationManager != null)
            {
                // After each refresh, the handler closes the recovery window once no Fb14 drive is
                // connected any more.
                driveNavigationManager.ConnectedDrivesRefreshed += OnDriveNavigationManager_ConnectedDrivesRefreshed;
            }

            fsoUpdateDriveSelector = Container.Resolve<IFsoUpdateDriveSelector>();
            base.Initialize();
            InitializeFirmwareLoader();
            InitializeFsoFirmwareLoader();
            // Fault fixing is tried before recovery. This call skips itself when a recovery window
            // already exists.
            TryLaunchFaultFixingForActiveDrive();
            if (fb14DriveService.IsFb14DriveConnected)
            {
                // LaunchDriveRecovery only runs when an Fb14 drive is connected and the global
                // connection option is also Fb14.
                TryLaunchDriveRecovery();
            }

            // These subscriptions come after the initial launches, so the start-up attempts above
            // do not go through the event handlers.
            eventAggregator?.GetEvent<DriveRecoveryRequestEvent>()?.Subscribe(OnDriveRecoveryRequestEvent);
            driveService.ActiveDriveChanged += OnDriveService_ActiveDriveChanged;
        }

        /// <summary>
        /// A null drive, null properties or null address become an empty string. Validity is
        /// whatever ComPort.IsValid reports for that text.
        /// </summary>
        protected internal static bool IsConnectionToDriveValid(IUiDrive drive)
        {
            var port = new ComPort(drive?.DriveProperties?.ChannelAddress ?? "");
            return port.IsValid;
        }

        /// <summary>
        /// Returns Unknown when no drive exists at channel/node or when any call throws; otherwise
        /// it returns the checker's reading.
        /// </summary>
        protected internal ServicePackStatus GetServicePackStatus(int channel, int node)
        {
            try

            {
                IUiDrive drive = driveService.GetDrive(channel, node);
                if (drive is null)
                {
                    return ServicePackStatus.Unknown;
                }

                return fb14FaultChecker.ReadStatus(drive);
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
                return ServicePackStatus.Unknown;
            }
        }

        /// <summary>
        /// Each helper is disposed or detached and then nulled, so a repeated call skips it. The
        /// four aggregator unsubscriptions match the constructor and Initialize subscriptions, and
        /// base cleanup runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (fsoUpdateDriveSelector != null)
            {
                fsoUpdateDriveSelector.Dispose();
                fsoUpdateDriveSelector = null;
            }

            if (driveNavigationManager != null)
            {
                driveNavigationManager.ConnectedDrivesRefreshed -= OnDriveNavigationManager_ConnectedDrivesRefreshed;
                driveNavigationManager = null;
            }

            if (driveService != null)
            {
                driveService.ActiveDriveChanged -= OnDriveService_ActiveDriveChanged;
                driveService = null;
            }

            if (fb14DriveExplorer != null)
            {
                fb14DriveExplorer.Dispose();
                fb14DriveExplorer = null;
            }

            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<DriveRecoveryRequestEvent>()?.Unsubscribe(OnDriveRecoveryRequestEvent);
                eventAggregator.GetEvent<WindowActivatedEvent>()?.Unsubscribe(BringFaultFixingToTop);
                eventAggregator.GetEvent<ServicePackCheckStatusEvent>()?.Unsubscribe(OnServicePackCheckStatusEvent);
                eventAggregator.GetEvent<ServicePackInstallationRequestEvent>()
                    ?.Unsubscribe(OnServicePackInstallationRequestEvent);
            }

            if (fb14FaultChecker != null)
            {
                fb14FaultChecker.Dispose();
                fb14FaultChecker = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // The identifier is passed by ref so the base helper can replace it. Only the
            // firmware-loader navigation item is renamed here.
            UpdateDriveNavigationItemName(FirmwareLoaderDriveMenuEntry, ref firmwareLoaderNavigationItemIdentifier);
            base.OnLanguageChanging(sender, e);
        }

        /// <summary>
        /// Depends only on the global connection option, not on which drive is active.
        /// </summary>
        private static bool CanLaunchDriveRecovery()
        {
            return InstanceContainer.ConnectionOptions == ConnectionEnum.Fb14;
        }

        /// <summary>
        /// Runs on every WindowActivatedEvent. Only the first ParameterBrowserModuleV2 activation
        /// in CcpExpert after an active-drive change acts on it.
        /// </summary>
        private void BringFaultFixingToTop(string moduleName)
        {
            IActiveDrive? activeDrive = activeDriveService?.ActiveDrive;
            if (activeDrive == null)
            {
                return;
            }

            if (moduleName == "ParameterBrowserModuleV2" &&
                globalInfo.Program == ProgramType.CcpExpert &&
                faultFixingToTop)
            {
                if (WindowActivator.IsExist<FaultFixingViewModel>(
                        activeDrive.Name, activeDrive.Channel, activeDrive.DriveNode))
                {
                    WindowActivator.ActivateWindow<FaultFixingViewModel>(
                        activeDrive.Name, activeDrive.Channel, activeDrive.DriveNode, string.Empty);
                }

                // Cleared even when no fault-fixing window exists, so later activations leave
                // focus alone until the active drive changes.
                faultFixingToTop = false;
            }
        }

        /// <summary>
        /// Needs a valid COM connection and the checker reporting Fb14 active. Checker exceptions
        /// are logged and treated as false.
        /// </summary>
        private bool CanLaunchFaultFixing(IUiDrive drive)
        {
            if (!IsConnectionToDriveValid(drive))
            {
                return false;
            }

            try
            {
                return fb14FaultChecker.IsFb14Active(drive);
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
                return false;
            }
        }

        private void CloseDriveRecoveryView()
        {
            DriveRecoveryViewModel driveRecoveryViewModel =
                WindowActivator.GetViewModel<DriveRecoveryViewModel>(driveRecoveryWindowIdentifier);
            if (driveRecoveryViewModel == null)
            {
                return;
            }

            // While the recovery view disallows closing, the window stays open and keeps its
            // finished handler.
            if (!driveRecoveryViewModel.IsCloseEnabled)
            {
                return;
            }

            // The handler is detached before closing so a closed view no longer calls back into
            // this module.
            driveRecoveryViewModel.DriveRecoveryFinished -= OnDriveRecoveryFinished;
            WindowActivator.CloseWindow<DriveRecoveryViewModel>(driveRecoveryWindowIdentifier);
        }

        private void CloseFaultFixingViewModel(IUiDrive drive)
        {
            if (drive == null)
            {
                return;
            }

            // The window is found by the drive's name, channel and node, not by drive object.
            FaultFixingViewModel viewModel =
                WindowActivator.GetViewModel<FaultFixingViewModel>(drive.Name, drive.Channel, drive.DriveNode);
            if (viewModel == null)
            {
                return;
            }

            // The handler is detached first on every path. LaunchFaultFixing attaches it again
            // afterwards, so it is never attached twice.
            viewModel.ServicePackUploadFinished -= OnServicePackUploadFinished;

            // The same drive keeps its window, and LaunchFaultFixing just reactivates it. A window
            // whose Drive differs under the same key is closed unless it refuses.
            if (Equals(viewModel.Drive, drive))
            {
                return;
            }

            if (!viewModel.CanClose)
            {
                return;
            }

            WindowActivator.CloseWindow<FaultFixingViewModel>(viewModel);
        }

        /// <summary>
        /// Merges the three window types into one IDriveViewModel list. Recovery windows are not
        /// included, so CanClose never consults them.
        /// </summary>
        private IList<IDriveViewModel> GetViewModels()
        {
            IList<FaultFixingViewModel> faultFixingViewModels = WindowActivator.GetViewModels<FaultFixingViewModel>();
            IList<FirmwareLoaderViewModel> firmwareLoaderViewModels =
                WindowActivator.GetViewModels<FirmwareLoaderViewModel>();
            IList<FsoFirmwareLoaderViewModel> fsoFirmwareLoaderViewModels =
                WindowActivator.GetViewModels<FsoFirmwareLoaderViewModel>();

            var viewModels = new List<IDriveViewModel>();
            viewModels.AddRange(faultFixingViewModels);
            viewModels.AddRange(firmwareLoaderViewModels);
            viewModels.AddRange(fsoFirmwareLoaderViewModels);
            return viewModels;
        }

        private void InitializeFirmwareLoader()
        {
            IconService.RegisterIcon(FirmwareLoaderDriveMenuEntry, typeof(FirmwareManagerIcon));
            // The drive entry is shown only for drives that IsFirmwareUploadSupported accepts.
            IconService.RegisterModuleVisibility(FirmwareLoaderDriveMenuEntry,
                FirmwareLoaderPosition, IsFirmwareUploadSupported);
            // The identifier returned by ref is kept for the rename in OnLanguageChanging.
            AddDriveNavigationItem(FirmwareLoaderDriveMenuEntry, ref firmwareLoaderNavigationItemIdentifier,
                OnFirmwareLoaderCommand);
        }

        private void InitializeFsoFirmwareLoader()
        {
            // CcpExpert gets no FSO menu item, and launchFsoFirmwareLoader stays null.
            if (globalInfo.Program == ProgramType.CcpExpert)
            {
                return;
            }

            launchFsoFirmwareLoader = new DelegateCommand<object>(LaunchFsoFirmwareLoader)
            {
                IsActive = true
            };
            menuBar.Add(ModuleName, FsoFirmwareLoaderMenuItem, launchFsoFirmwareLoader, null, MenubarCategory.Tools,
                null, "8D7BA1FA-02A1-4FC4-BFA6-D17ABD17F65D");
        }

        /// <summary>
        /// Example: a drive whose SourceType is Drive and whose ChannelAddress is "COM4" gives
        /// true. "USB0", an empty address, or any drive in CcpExpert gives false.
        /// </summary>
        private bool IsFirmwareUploadSupported(IUiDrive drive)
        {
            if (globalInfo.Program == ProgramType.CcpExpert)
            {
                return false;
            }

            if (drive == null || drive.DriveProperties == null)
            {
                return false;
            }

            if (drive.DriveProperties.SourceType != DataSourceType.Drive)
            {
                return false;
            }

            string comPort = drive.DriveProperties.ChannelAddress;
            if (string.IsNullOrEmpty(comPort) || !serialPortPattern.IsMatch(comPort))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The existence check runs before the await, and the window opens only after discovery
        /// completes. Discovery is used when no device, or SerialPortDevice.Empty, is passed.
        /// </summary>
        private async void LaunchDriveRecovery(SerialPortDevice? initialDevice = null)
        {
            if (WindowActivator.IsExist<DriveRecoveryViewModel>(driveRecoveryWindowIdentifier))
            {
                return;
            }

            SerialPortDevice device = initialDevice;

            if (device == null || device == SerialPortDevice.Empty)
            {
                device = await fb14DriveExplorer.DiscoverDriveWithFB14ActiveAsync();
            }

            // The initializer resolves IFB14DriveExplorer from the container at activation time
            // and reports false when the model is not a DriveRecoveryViewModel.
            var driveRecoveryViewModel = WindowActivator.ActivateWindow<DriveRecoveryViewModel>(
                driveRecoveryWindowIdentifier, RecoverDriveWindowTitle, true, (IViewModel m, ref string translationKey) =>
                    (m as DriveRecoveryViewModel)?.Initialize(Container.Resolve<IFB14DriveExplorer>(), device) ??
                    false);

            // The finished handler is attached only when activation returned a view model.
            if (driveRecoveryViewModel != null)
            {
                driveRecoveryViewModel.DriveRecoveryFinished += OnDriveRecoveryFinished;
            }
        }

        private void LaunchFaultFixing(string drive, int channel, int node)
        {
            // ValidateFaultFixingEntryParameters decides whether the new view model is accepted.
            // The upload handler is attached only when a view model comes back.
            FaultFixingViewModel viewModel = WindowActivator.ActivateWindow<FaultFixingViewModel>(drive, channel, node,
                FaultFixingMenuEntry, ValidateFaultFixingEntryParameters);

            if (viewModel != null)
            {
                viewModel.ServicePackUploadFinished += OnServicePackUploadFinished;
            }
        }

        private void LaunchFsoFirmwareLoader(object obj)
        {
            // The selector chooses from all connected drives. A null result, meaning no choice,
            // opens nothing, and obj is ignored.
            IUiDrive? selectedDrive = fsoUpdateDriveSelector.SelectDrive(driveService.GetAllConnectedDrives());
            if (selectedDrive is null)
            {
                return;
            }

            OnFsoFirmwareLoaderCommand(selectedDrive.Name, selectedDrive.Channel, selectedDrive.DriveNode);
        }

        private void OnDriveNavigationManager_ConnectedDrivesRefreshed(object sender, EventArgs e)
        {
            // An Fb14 drive is still present, so the recovery window stays. Otherwise it closes,
            // subject to IsCloseEnabled.
            if (fb14DriveService.IsFb14DriveConnected)
            {
                return;
            }

            CloseDriveRecoveryView();
        }

        private void OnDriveRecoveryFinished(object sender, ProgressStateEventArgs e)
        {
            // The view is closed first. Fault fixing then opens directly through
            // LaunchFaultFixing, bypassing the connection and Fb14 checks in CanLaunchFaultFixing.
            CloseDriveRecoveryView();
            IActiveDrive activeDrive = activeDriveService.ActiveDrive;
            if (activeDrive != null && e.ProgressState == ProgressState.Succeeded)
            {
                LaunchFaultFixing(activeDrive.Name, activeDrive.Channel, activeDrive.DriveNode);
            }
        }

        private void OnDriveRecoveryRequestEvent(DriveRecoveryRequestEventArgs args)
        {
            // Null args give a null device, which makes LaunchDriveRecovery run discovery.
            TryLaunchDriveRecovery(args?.Device);
        }

        private void OnDriveService_ActiveDriveChanged(object sender, EventArgs e)
        {
            // Dispatched to the UI thread at Normal priority because the work opens windows. The
            // flag is re-armed so the next parameter-browser activation can raise fault fixing
            // again.
            ThreadUtil.ExecuteInUiThread(() =>
            {
                faultFixingToTop = true;
                TryLaunchFaultFixingForActiveDrive();
            }, DispatcherPriority.Normal);
        }

        private void OnFirmwareLoaderCommand(string driveName, int channel, int node)
        {
            // Keeps one firmware-loader window per drive name, channel and node.
            if (WindowActivator.IsExist<FirmwareLoaderViewModel>(driveName, channel, node))
            {
                return;
            }

            WindowActivator.ActivateWindow<FirmwareLoaderViewModel>(driveName, channel, node, FirmwareLoaderWindowTitle);
        }

        private void OnFsoFirmwareLoaderCommand(string driveName, int channel, int node)
        {
            if (WindowActivator
                .IsExist<FsoFirmwareLoaderViewModel>
                    (driveName, channel, node))
            {
                return;
            }

            // The initializer returns InitializeAndLogin's result, or false when the model is of
            // another type.
            WindowActivator
                .ActivateWindow<FsoFirmwareLoaderViewModel>(driveName, channel, node, FsoFirmwareLoaderWindowTitle,
                    (IViewModel m, ref string translationKey) => (m as FsoFirmwareLoaderViewModel)?.InitializeAndLogin() ?? false);
        }

        private void OnServicePackCheckStatusEvent(DriveEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            // Read failures arrive as Unknown. The original args travel with the status so
            // subscribers can tell which drive it belongs to.
            ServicePackStatus status = GetServicePackStatus(args.Channel, args.Node);
            eventAggregator?.GetEvent<ServicePackStatusEvent>()
                .Publish(new ServicePackStatusEventArgs(status, args));
        }

        private void OnServicePackInstallationRequestEvent(DriveEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            IUiDrive drive = driveService.GetDrive(args.Channel, args.Node);
            // The connection check runs first, so a drive without a valid COM address gets an
            // information dialog whose title is upper-cased with invariant culture.
            if (!IsConnectionToDriveValid(drive))
            {
                messageWindowService.Show(
                    DialogType.Information, new DialogConfiguration(LocalizationProvider
                        .GetTranslation("/Core/Modules/StatusWindow/ServicePack/Description"),
                        LocalizationProvider.GetTranslation("/Core/Modules/StatusWindow/ServicePack/Title")
                            ?.ToUpper(CultureInfo.InvariantCulture), Guid.Empty));
                return;
            }

            // TryLaunchFaultFixing still requires the checker to report Fb14 active before
            // anything opens.
            TryLaunchFaultFixing(drive);
        }

        private void OnServicePackUploadFinished(object sender, ProgressStateEventArgs e)
        {
            if (sender is not FaultFixingViewModel viewModel)
            {
                return;
            }

            // Unsubscribing here makes each attachment fire once. A later LaunchFaultFixing
            // attaches the handler anew.
            viewModel.ServicePackUploadFinished -= OnServicePackUploadFinished;
            // Only a failed upload closes the window and hands over to drive recovery; other
            // states such as success leave the window open.
            if (e.ProgressState == ProgressState.Failed)
            {
                WindowActivator.CloseWindow<FaultFixingViewModel>(viewModel);
                TryLaunchDriveRecovery();
            }
        }

        private void SubscribeWindowChangedEvent()
        {
            // Subscribes three events, not only window activation. Dispose removes all three.
            eventAggregator?.GetEvent<WindowActivatedEvent>()?.Subscribe(BringFaultFixingToTop);
            eventAggregator?.GetEvent<ServicePackCheckStatusEvent>()?.Subscribe(OnServicePackCheckStatusEvent);
            eventAggregator?.GetEvent<ServicePackInstallationRequestEvent>()
                ?.Subscribe(OnServicePackInstallationRequestEvent);
        }

        private void TryLaunchDriveRecovery(SerialPortDevice? initialDevice = null)
        {
            if (!CanLaunchDriveRecovery())
            {
                return;
            }

            // Only reached when the global connection option is Fb14.
            LaunchDriveRecovery(initialDevice);
        }

        private void TryLaunchFaultFixing(IUiDrive? drive)
        {
            if (drive == null)
            {
                return;
            }

            if (!CanLaunchFaultFixing(drive))
            {
                return;
            }

            // Example: for drive D on channel 1, node 2, any window under that key holding another
            // drive object is closed first. A window already showing D is kept and reactivated.
            CloseFaultFixingViewModel(drive);
            LaunchFaultFixing(drive.Name, drive.Channel, drive.DriveNode);
        }

        private void TryLaunchFaultFixingForActiveDrive()
        {
            // No fault-fixing window opens for the active drive while the recovery window exists.
            if (WindowActivator.IsExist<DriveRecoveryViewModel>(driveRecoveryWindowIdentifier))
            {
                return;
            }

            TryLaunchFaultFixing(activeDriveService?.ActiveDrive);
        }

        private bool ValidateFaultFixingEntryParameters(IViewModel model, ref string? translationKey)
        {
            // Anything other than a FaultFixingViewModel is rejected, and translationKey is left
            // unchanged.
            if (model as FaultFixingViewModel is not { } viewModel)
                return false;
            return viewModel.IsValid;
        }
    }
}
