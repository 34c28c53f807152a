/*
 * Adds a Tools menu command that opens a firmware loader. When drives are connected, the command
 * opens a popup bound to a fresh drive view model for the active drive. When none are connected,
 * it runs serial-port discovery and opens a serial-device loader window instead. Initialize must
 * run first: it stores the window activator that all view-model lookups depend on, and it creates
 * the menu command. The constructor subscribes to drive-refresh, view-loaded and upload-closed
 * notifications, and Dispose removes them. Those handlers, along with the token properties, work
 * on selectedFirmwareLoaderTab, the drive view model shown most recently.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Interfaces;
using Core.Lib.Constants;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.UsageAnalytics;
using Core.Lib.Utils;
using Core.Lib.UserControls;
using Core.Lib.UserControls.MessageWindowServices;
using Core.CyvoFen.Api;
using Core.CyvoFen.Client;
using Core.Packages;
using Core.Services;
using FirmwareManager.FirmwareLoader.ViewModels;
using FirmwareManager.FirmwareLoader.ViewModels.FileSelector;
using FirmwareManager.FirmwareLoader.ViewModels.FirmwareLoader;
using FirmwareManager.FirmwareLoader.Views;
using FirmwareManager.Properties;
using FirmwareManager.Common.Events;
using FirmwareManager.Common.Providers;
using FirmwareManager.FirmwareUpload;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using FirmwareManager.FirmwareLoader.Models;
using FirmwareManager.Common;
using Core.Lib.BaseClass;
using Core.Lib.ErrorHandling;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Implements IDisposable so the event subscriptions made in the constructor can be removed
    /// again through Dispose(bool).
    /// </summary>
    internal class FirmwareLoaderLauncher : IFirmwareLoaderLauncher, IDisposable
    {
        private readonly IUnityContainer unityContainer;
        private readonly IConnectedDrivesExplorer connectedDrivesExplorer;
        private readonly IDriveService driveService;
        private readonly IEventAggregator eventAggregator;
        private readonly IFirmwareUploadDriveSelector fwUploadDriveSelector;
        private readonly IGlobalInfo globalInformation;
        private readonly ICustomLogger logger;
        private readonly IMenuBar menuBar;
        private readonly ISerialDevicesSelector serialDevicesSelector;
        private readonly ISerialPortProvider serialPortProvider;
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;
        private ILocalizationProvider localizationProvider;
        /// <summary>
        /// Carried from the previous drive tab to the next one: AttachToDrive copies it out of the
        /// old tab, and InitializeFirmwareViewModel writes it into the new tab.
        /// </summary>
        private string logOutToken;
        private IMessageWindowService messageWindowService;
        /// <summary>
        /// Follows the same path as logOutToken. It also becomes the access token of the cloud view
        /// model's Api, which the cloud fetch later copies into a fresh client.
        /// </summary>
        private string bearerToken;

        /// <summary>
        /// Guards Dispose(bool) so unsubscription and disposal of the upload drive selector happen
        /// at most once.
        /// </summary>
        private bool disposed;
        private IDriveFileSystem fileSystem;
        /// <summary>
        /// Null until ShowDriveFirmwareLoader first runs. It is only ever assigned a
        /// DriveFirmwareLoaderViewModel resolved in AttachToDrive, which is why the later as-casts
        /// to that type are expected to succeed. The refresh, upload-closed and attach paths all
        /// read it.
        /// </summary>
        private FirmwareLoaderViewModel selectedFirmwareLoaderTab;
        /// <summary>
        /// Created in Initialize, so it stays null for the MsrLoad program.
        /// HandleFirmwareViewLoadedEvent toggles its IsActive flag.
        /// </summary>
        private DelegateCommand<object> showFirmwareLoaderCommand;
        /// <summary>
        /// Null until Initialize runs. Until then GetAllSerialDeviceViewModels and
        /// GetAllDriveViewModels return empty lists instead of querying windows.
        /// </summary>
        private IWindowActivator windowActivator;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="globalInfo"></param>
        /// <param name="logger"></param>
        /// <param name="menuBar"></param>
        /// <param name="driveService"></param>
        /// <param name="eventAggregator"></param>
        /// <param name="connectedDrivesExplorer"></param>
        /// <param name="fwUploadDriveSelector"></param>
        /// <param name="serialDevicesSelector"></param>
        /// <param name="serialPortProvider"></param>
        /// <param name="usageAnalyticsCollector"></param>
        /// <param name="fileSystemctor"></param>
        public FirmwareLoaderLauncher(IGlobalInfo globalInfo, ICustomLogger logger, IMenuBar menuBar,
            IDriveService driveService, IEventAggregator eventAggregator,
            IConnectedDrivesExplorer connectedDrivesExplorer, IFirmwareUploadDriveSelector fwUploadDriveSelector,
            ISerialDevicesSelector serialDevicesSelector, ISerialPortProvider serialPortProvider,
            IUsageAnalyticsCollector usageAnalyticsCollector, IDriveFileSystem fileSystemctor,
                               IUnityContainer unityContainer, IMessageWindowService messageWindowService, ILocalizationProvider localizationProvider)
        {
            this.messageWindowService = messageWindowService;

            this.globalInformation = globalInfo;
            this.logger = logger;
            this.menuBar = menuBar;
            this.connectedDrivesExplorer = connectedDrivesExplorer;
            this.fwUploadDriveSelector = fwUploadDriveSelector;
            this.serialDevicesSelector = serialDevicesSelector;
            this.serialPortProvider = serialPortProvider;
            this.driveService = driveService;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
            this.fileSystem = fileSystemctor;
            this.unityContainer = unityContainer;
            this.localizationProvider = localizationProvider;
            this.eventAggregator = eventAggregator;

            // Each subscription is guarded by the same null check that Dispose(bool) uses when
            // unsubscribing, so the two stay symmetric.
            if (null != this.driveService)
            {
                driveService.RefreshAllDrivesFinished += HandleRefreshAllDrivesFinished;
            }

            if (null != this.eventAggregator)
            {
                logger.Debug("Subscribing for FirmwareView Loaded");
                // The launcher also publishes FirmwareViewLoadedEvent itself in
                // HandleFirmwareViewLoadedEventCm. Its own broadcasts therefore reach
                // HandleFirmwareViewLoadedEvent and toggle the menu command.
                eventAggregator.GetEvent<FirmwareViewLoadedEvent>().Subscribe(HandleFirmwareViewLoadedEvent);
                eventAggregator.GetEvent<FirmwareUploadClosedEvent>().Subscribe(FirmwareUploadClosed);
            }
        }

        /// <summary>
        /// Set information of the requested bearer token.
        /// </summary>
        public string BearerToken
        {
            // Plain backing-field accessors with no validation; an empty or null token is allowed
            // and later read as logged out.
            get => bearerToken;
            set => bearerToken = value;
        }

        /// <summary>
        /// Set information of the logged out button.
        /// </summary>
        public string LogOutToken
        {
            get => logOutToken;
            set => logOutToken = value;
        }

        /// <summary>
        /// Returns if the Firmware loader can be launched along associated firmware view
        /// </summary>
        /// <param name="selectedDrive"></param>
        /// <returns></returns>
        public static bool CanDriveFWViewLaunch(IUiDrive selectedDrive)
        {
            // The connection type is read first, but it only decides the result after the three
            // rejection checks below have passed.
            DriveConnectionType connectionType = DriveService.GetDriveConnectionType(selectedDrive);

            // Casts the drive to IRadiusAuthenticatedDrive. A drive that does not implement it
            // throws InvalidCastException, which the catch in ShowDriveFirmwareLoader turns into
            // the error dialog. The Contains test is case-sensitive, unlike the channel-address
            // comparison that follows.
            if (((IRadiusAuthenticatedDrive)selectedDrive).Server.ServerType.Contains("Virtual"))
                return false;

            // Case-insensitive, so "simulated" is rejected as well. Such a drive returns false
            // even if its connection type is USB.
            if (selectedDrive.DriveProperties.ChannelAddress.Equals("Simulated", StringComparison.OrdinalIgnoreCase))
                return false;

            //Classic Offline Drive Verification
            bool isOfflineDrive = Helpers.OfflineDriveRegexMatch(selectedDrive.DriveProperties.ChannelAddress);
            // A channel address matching the offline pattern rejects the drive before the
            // connection type is considered.
            if (isOfflineDrive)
                return false;

            //Online Drives.
            return connectionType == DriveConnectionType.USB;
        }

        /// <summary>
        /// Dispose unused resources
        /// </summary>
        public void Dispose()
        {
            // Delegates to Dispose(bool) with disposing set to true. A second call returns
            // immediately at the disposed guard.
            Dispose(true);
        }

        public IList<IViewModel> GetActiveViewModels()
        {
            // Lists drive loaders first, then serial-device loaders. OfType drops any entry that
            // does not implement IViewModel, so the count can be smaller than the source list.
            return GetAllViewModels().OfType<IViewModel>().ToList();
        }

        public void Initialize(string moduleName, IWindowActivator activator)
        {
            // The activator is stored before the program check, so view-model lookups work even
            // for MsrLoad, which gets no menu entry.
            this.windowActivator = activator;

            // For MsrLoad the command is never created. HandleFirmwareViewLoadedEvent then skips
            // its toggle because showFirmwareLoaderCommand is null.
            if (globalInformation.Program == ProgramType.MsrLoad)
            {
                return;
            }

            // Starts active. It is deactivated whenever a FirmwareViewLoadedEvent reports IsActive
            // true.
            showFirmwareLoaderCommand = new DelegateCommand<object>(ShowFirmwareLoader) { IsActive = true };

            // called when main window is loaded so that activator is initialized and hookups can be done across modules
            menuBar.Add(moduleName, MenuViewModelConstants.TOOLS_MENU_IDENTITY, showFirmwareLoaderCommand, null, MenubarCategory.Tools, Helpers.MainWindow, "FirmwareManagerSubMenu");
        }

        /// <summary>
        /// Dispose unused resources
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released, but disposed is still set, so a later
            // Dispose() call releases nothing either.
            if (disposed)
                return;

            if (disposing)
            {
                if (null != driveService)
                {
                    driveService.RefreshAllDrivesFinished -= HandleRefreshAllDrivesFinished;
                }

                if (null != fwUploadDriveSelector)
                {
                    // The selector arrives through the constructor but is disposed here, so this
                    // launcher ends its lifetime.
                    fwUploadDriveSelector.Dispose();
                }

                if (null != eventAggregator)
                {
                    // Unsubscribes the same two handler methods passed to Subscribe in the
                    // constructor, matched by delegate.
                    logger.Debug("UnSubscribe events for Firmware Launcher");
                    eventAggregator.GetEvent<FirmwareViewLoadedEvent>().Unsubscribe(HandleFirmwareViewLoadedEvent);
                    eventAggregator.GetEvent<FirmwareUploadClosedEvent>().Unsubscribe(FirmwareUploadClosed);
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Call to edge service to get cloud FW details
        /// </summary>
        /// <param name="firmwareViewModel"></param>
        /// <param name="drive"></param>
        private static void FetchCloudFWDataAsync_Tab(FirmwareLoaderViewModel firmwareViewModel, IUiDrive drive)
        {
            // Runs on a worker task started by InitializeFirmwareViewModel, concurrently with the
            // popup being shown. Both as-casts assume the concrete tab-selector and cloud view
            // model types, and any other type yields null here.
            FirmwareUpdateCloudViewModel settings = (firmwareViewModel.FirmwareLoaderTabSelectorViewModel as FirmwareLoaderTabSelectorViewModel).FirmwareUpdateCloudViewModel as FirmwareUpdateCloudViewModel;
            if (settings.SettingsProvider == null) return;

            // Builds a fresh API client whose base path comes from the CyvoFenHostHttpsUrl
            // setting. The token is copied from the cloud view model's Api, which
            // InitializeFirmwareViewModel had just set to BearerToken before starting this task.
            var apiInstance = new DefaultApi();
            var configuration = new ClientConfiguration();
            configuration.BasePath = settings.SettingsProvider["CyvoFenHostHttpsUrl"];
            apiInstance.Configuration = configuration;
            apiInstance.Configuration.AccessToken = settings.Api.Configuration.AccessToken;
            // Without a token no cloud query is made; the user is shown the login requirement
            // instead.
            if (string.IsNullOrEmpty(apiInstance.Configuration.AccessToken))
            {
                settings.DisplayLoginMandateToUser();
                return;
            }

            // Cloud data is requested for the selected drive's type.
            settings.PopulateDataFromCloud(apiInstance, drive.Type);
        }

        /// <summary>
        /// Marks the selected drive in the drive list as disconnected
        /// </summary>
        /// <param name="firmwareViewModel"></param>
        /// <param name="selectedDrive"></param>
        private static void UpdateDisconnectedDriveIcon(FirmwareLoaderViewModel firmwareViewModel, IUiDrive selectedDrive)
        {
            // Connected drives keep whatever icon they already have.
            if (selectedDrive.IsConnected)
                return;

            // Matches by display name, and only the first match is changed if names repeat.
            // Where(...).ToList() never returns null, so the Count test is the guard that matters.
            List<DriveListUpdateAvailable> matchingDrives = firmwareViewModel.DriveListAvailable.Where(drive => drive.DriveName == selectedDrive.Name).ToList();
            if (matchingDrives == null || matchingDrives.Count <= 0)
                return;

            DriveListUpdateAvailable currentDrive = matchingDrives[0];
            if (currentDrive != null)
            {
                // "2" is the same value HandleRefreshAllDrivesFinished assigns to drives that are
                // not connected.
                currentDrive.LeftIcon = "2";
            }
        }

        /// <summary>
        /// Sets the launcher with selected drive information
        /// </summary>
        /// <param name="e"></param>
        private void AttachToDrive(IUiDrive e)
        {
            // Channel and node are read before anything else and are used only to attach the new
            // view model.
            int channel = e.Channel;
            int node = e.DriveNode;

            // The old tab's tokens are copied into the launcher properties before a new view model
            // replaces it, so an existing login carries into the next popup.
            if (null != selectedFirmwareLoaderTab)
            {
                DriveFirmwareLoaderViewModel driveViewModel = selectedFirmwareLoaderTab as DriveFirmwareLoaderViewModel;

                BearerToken = driveViewModel.BearerToken;
                LogOutToken = driveViewModel.LogOutToken;
            }

            // A view model is resolved from the container on every call. It is attached to the
            // drive's channel and node before Initialize runs, then handed to the popup.
            DriveFirmwareLoaderViewModel firmwareViewModel = unityContainer.Resolve<DriveFirmwareLoaderViewModel>();
            firmwareViewModel.AttachToDrive(channel, node);
            firmwareViewModel.Initialize();
            ShowDriveFirmwareLoader(firmwareViewModel, e);
        }

        /// <summary>
        /// Informs other views that the firmware loader is active
        /// </summary>
        private void HandleUserFullControlHookIn()
        {
            // Publishes IsActive true. Through the constructor's subscription this also
            // deactivates this launcher's menu command.
            logger.Debug("Firmware loader hook-in started");
            HandleFirmwareViewLoadedEventCm(true);
        }

        /// <summary>
        /// Call when Refresh All Drives finished and update FW details of connected drives
        /// </summary>
        private void HandleRefreshAllDrivesFinished(object sender, RefreshAllDrivesFinishedEventArgs e)
        {
            // A null argument counts as not user-fired and takes the icon-only path.
            bool userFired = null != e && e.UserFired;

            // Automatic refreshes change icons only: no window is closed or reopened, and the
            // method always returns inside this branch.
            if (false == userFired)
            {
                if (null != selectedFirmwareLoaderTab)
                {
                    List<IUiDrive> connectedDrives = driveService.GetAllConnectedDrives();
                    try
                    {
                        foreach (var drive in connectedDrives)
                        {
                            List<DriveListUpdateAvailable> matchingDrives = selectedFirmwareLoaderTab.DriveListAvailable.Where(item => item.DriveName == drive.Name).ToList();
                            if (matchingDrives == null || matchingDrives.Count <= 0)
                                continue;

                            DriveListUpdateAvailable currentDrive = matchingDrives[0];
                            if (currentDrive == null)
                                continue;

                            // Example: a listed drive named "A" that is now disconnected gets "2",
                            // and one that is connected gets "1". Drives with no entry in the list
                            // are skipped.
                            currentDrive.LeftIcon = drive.IsConnected ? "1" : "2";
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure while updating icons is logged and swallowed, so the refresh
                        // event never propagates an exception from here.
                        logger.Error("Error in getting connected drives." + ex.Message);
                    }
                }

                logger.Debug("FirmwareLoaderView will not change");
                return;
            }

            // The user-fired path only considers serial-device loaders; open drive popups are not
            // closed or reopened here.
            List<FirmwareLoaderViewModel> firmwareLoaderViewModels = GetAllSerialDeviceViewModels();
            if (!firmwareLoaderViewModels.Any())
            {
                logger.Debug("FirmwareLoaderViewModel not active. Skipping firmware update");
                return;
            }

            List<IUiDrive> drives = driveService.GetAllConnectedDrives();
            if (!drives.Any())
            {
                logger.Debug("No connected drives found. Skipping firmware loader update");
                return;
            }

            foreach (var firmwareViewModel in firmwareLoaderViewModels)
            {
                ComPort comPort = firmwareViewModel.GetComPort();
                FirmwareLoaderState state = firmwareViewModel.State;

                // comPort.Name is read before the IsNullOrInvalid check, so a null port is
                // logged with an empty name.
                logger.Debug("Closing firmware loader for serial port " + comPort?.Name + ".");
                // Every serial loader is closed first. Reopening is decided afterwards, and a
                // reopened loader is a drive popup through AttachToDrive, not a serial loader.
                windowActivator.CloseWindow<FirmwareLoaderViewModel>(firmwareViewModel);

                // A loader whose port is null or invalid stays closed.
                if (ComPort.IsNullOrInvalid(comPort))
                {
                    logger.Debug("Invalid serial port - firmware loader is not reopened");
                    continue;
                }

                // A loader that was showing its summary stays closed.
                if (state == FirmwareLoaderState.Summary)
                {
                    logger.Debug("Firmware loader is in summary state - firmware loader is not reopened");
                    continue;
                }

                // Pairs loader and drive by serial port number. Example: a loader on port 3
                // reopens for the first connected drive whose GetSerialPort(drive).Number is 3.
                // With no such drive, the loader stays closed.
                IUiDrive matchingDrive = drives.FirstOrDefault(drive => serialPortProvider.GetSerialPort(drive).Number == comPort.Number);
                if (matchingDrive == null)
                {
                    logger.Debug(string.Format("No connected drive found for serial port {0}", comPort.Number));
                    continue;
                }

                AttachToDrive(matchingDrive);
            }
        }

        /// <summary>
        /// Informs other views that the firmware loader is no longer active
        /// </summary>
        private void HandleUserHookInFinished()
        {
            // Publishes IsActive false, which reactivates this launcher's menu command through its
            // own subscription.
            logger.Debug("Firmware loader hook-in finished");
            HandleFirmwareViewLoadedEventCm(false);
        }

        /// <summary>
        /// Gets all FirmwareLoaderViewModel
        /// </summary>
        /// <returns></returns>
        private List<FirmwareLoaderViewModel> GetAllViewModels()
        {
            // Drive loaders come first, so First(...) in HandleDeviceDiscovered prefers a drive
            // loader when both kinds match a port.
            List<FirmwareLoaderViewModel> allLoaderModels = new List<FirmwareLoaderViewModel>();
            allLoaderModels.AddRange(GetAllDriveViewModels());
            allLoaderModels.AddRange(GetAllSerialDeviceViewModels());
            return allLoaderModels;
        }

        /// <summary>
        /// Gets all SerialDeviceFirmwareLoaderViewModel
        /// </summary>
        /// <returns></returns>
        private List<FirmwareLoaderViewModel> GetAllSerialDeviceViewModels()
        {
            // Before Initialize, no windows can be queried, so an empty list is returned and
            // callers see no active loaders.
            if (windowActivator == null)
            {
                return new List<FirmwareLoaderViewModel>();
            }

            List<FirmwareLoaderViewModel> allLoaderModels = new List<FirmwareLoaderViewModel>();
            allLoaderModels.AddRange(windowActivator.GetViewModels<SerialDeviceFirmwareLoaderViewModel>());
            return allLoaderModels;
        }

        /// <summary>
        /// Gets all DriveFirmwareLoaderViewModel
        /// </summary>
        /// <returns></returns>
        private List<FirmwareLoaderViewModel> GetAllDriveViewModels()
        {
            if (windowActivator == null)
            {
                return new List<FirmwareLoaderViewModel>();
            }

            List<FirmwareLoaderViewModel> allLoaderModels = new List<FirmwareLoaderViewModel>();
            allLoaderModels.AddRange(windowActivator.GetViewModels<DriveFirmwareLoaderViewModel>());
            return allLoaderModels;
        }

        /// <summary>
        /// Prepares the firmware loader view model for the selected drive
        /// </summary>
        /// <param name="connectedDrives"></param>
        /// <param name="firmwareViewModel"></param>
        /// <param name="selectedDrive"></param>
        private void InitializeFirmwareViewModel(List<IUiDrive> connectedDrives, FirmwareLoaderViewModel firmwareViewModel, IUiDrive selectedDrive)
        {
            try
            {
                // The whole setup sits inside one try block. If any step throws, the rest is
                // skipped and only a log entry is written, and ShowDriveFirmwareLoader still
                // selects a row and shows the popup.
                logger.Info("Initializing firmware loader for the selected drive.");
                firmwareViewModel.DriveServiceDetails = connectedDrives;
                firmwareViewModel.InitializeDriveList();

                FirmwareLoaderTabSelectorViewModel tabSelectorViewModel = firmwareViewModel.FirmwareLoaderTabSelectorViewModel as FirmwareLoaderTabSelectorViewModel;
                // The as-casts assume the concrete tab-selector and cloud types. A different type
                // gives null and lands in the catch below.
                FirmwareUpdateCloudViewModel cloudViewModel = tabSelectorViewModel.FirmwareUpdateCloudViewModel as FirmwareUpdateCloudViewModel;
                cloudViewModel.DriveService = driveService;
                cloudViewModel.IsUserInfoSeen = true;
                cloudViewModel.IsUserLoginInfoSeen = false;
                cloudViewModel.CloudFWDownloadStatusIcon = "0";
                cloudViewModel.IsFirmwaresAvailable = false;

                // The caller assigns selectedFirmwareLoaderTab to firmwareViewModel just before
                // this call, so currentTab is the same object. IsLogin is true only for a
                // non-empty BearerToken.
                DriveFirmwareLoaderViewModel currentTab = selectedFirmwareLoaderTab as DriveFirmwareLoaderViewModel;
                currentTab.BearerToken = BearerToken;
                currentTab.IsLogin = !string.IsNullOrEmpty(BearerToken);
                currentTab.LogOutToken = LogOutToken;

                // This token is the one the background cloud fetch started below reads and checks
                // for emptiness.
                cloudViewModel.Api.Configuration.AccessToken = BearerToken;
                cloudViewModel.IsCloudSelectButtonEnabled = false;
                cloudViewModel.ResetCloudFirmwareDownloadInfo();
                cloudViewModel.EventAggregator = eventAggregator;
                cloudViewModel.SubscribeToFirmwareDownloadEvents();
                cloudViewModel.ConnectedDrives = connectedDrives;

                // The selected-drive entry always starts with left icon "1".
                // UpdateDisconnectedDriveIcon changes the matching entry in DriveListAvailable,
                // not this new object.
                firmwareViewModel.SelectedDriveDetails = new DriveListUpdateAvailable
                {
                    DriveName = selectedDrive.Name,
                    LeftIcon = "1",
                    RightIcon = "0"
                };
                UpdateDisconnectedDriveIcon(firmwareViewModel, selectedDrive);
                // Started without awaiting, so the cloud query overlaps the remaining setup and
                // the popup being shown. Exceptions on that task are not caught here.
                Task.Factory.StartNew(() => FetchCloudFWDataAsync_Tab(firmwareViewModel, selectedDrive));

                PackageSelectorViewModel packageSelectorViewModel = firmwareViewModel.PackageSelectorViewModel as PackageSelectorViewModel;
                packageSelectorViewModel.HandleClearSelection();

                PackageSelectorModel packageSelectorModel = packageSelectorViewModel.PackageSelectorModel as PackageSelectorModel;
                packageSelectorModel.ActiveDrive = driveService.GetActiveDrive();
                // Cleared before refilling, so repeated launches do not accumulate drives from
                // earlier calls.
                packageSelectorModel.ConnectedDrives.Clear();
                packageSelectorModel.ConnectedDrives.AddRange(connectedDrives);
                packageSelectorModel.DriveViewModel = firmwareViewModel as IDriveViewModel;

                PackageDetailsViewModel packageDetailsViewModel = packageSelectorViewModel.PackageDetailsViewModel as PackageDetailsViewModel;
                PackageFileSelectorViewModel packageFileSelectorViewModel = packageSelectorViewModel.PackageFileSelectorViewModel as PackageFileSelectorViewModel;
                FirmwareManager.Common.FileSelectorViewModel fileSelectorViewModel = packageFileSelectorViewModel.FileSelectorViewModel as FirmwareManager.Common.FileSelectorViewModel;
                fileSelectorViewModel.IsSelectClicked = false;
                fileSelectorViewModel.FilePath = string.Empty;
                fileSelectorViewModel.FilePathSelected = string.Empty;
                // Signed-package verification follows the cloud view model's certificate setting.
                fileSelectorViewModel.VerifySignedPackage = cloudViewModel.VerifyCertificate;
                fileSelectorViewModel.IsBrowseAndSelectEnabled = false;

                packageDetailsViewModel.IsPackageLoaded = false;
                tabSelectorViewModel.IsFirmwareDisplayTextVisible = false;
                // Restores the tab the user last selected, kept in application settings.
                tabSelectorViewModel.SelectedTabIndex = Settings.Default.LastSelectedTabIndex;

                DriveFirmwareLoaderViewModel driveViewModel = firmwareViewModel as DriveFirmwareLoaderViewModel;
                // Receives the same connected-drive list as the cloud view model and the package
                // selector.
                driveViewModel.SubscribeToDriveEvent(connectedDrives);
                tabSelectorViewModel.IsPackageLoadingFailed = false;

                DriveUploadingProcessViewModel uploadingProcessViewModel = driveViewModel.UploadingProcessViewModel as DriveUploadingProcessViewModel;
                uploadingProcessViewModel.DriveViewModel = driveViewModel;
                uploadingProcessViewModel.DriveInLocalMode = selectedDrive.IsLocal;
                uploadingProcessViewModel.OnClose();

                driveViewModel.FreezeSelection = true;
                // Clears a process-wide flag held outside this class, not just state of this view
                // model.
                Core.Utils.InstanceContainer.IsFirmwareUpdateInProgress = false;
                driveViewModel.DriveType = selectedDrive.Type;

                if (!string.IsNullOrEmpty(selectedDrive.DriveProperties.SystemSoftwareVersion))
                {
                    // Split() with no arguments splits on whitespace. For example, "A B C" gives
                    // "A B". A single token leaves CurrentFirmwareVersion unchanged.
                    string[] versionParts = selectedDrive.DriveProperties.SystemSoftwareVersion.Split();
                    if (versionParts.Length > 1)
                    {
                        driveViewModel.CurrentFirmwareVersion = versionParts[0] + " " + versionParts[1];
                    }
                }

                driveViewModel.UpdateStatusAvailable = driveViewModel.UpdateAvailableText;
                driveViewModel.UpdateStatusAvailableImage = "CirclePause";
                driveViewModel.ControlBoardType = driveViewModel.GetDriveControlBoardType(selectedDrive);
                driveViewModel.CurrentLoadingPackageVersion = selectedDrive.DriveProperties.LoadingPackageVersion;
                driveViewModel.SerialNumber = driveViewModel.GetDriveSerialNumber(selectedDrive);
                logger.Info("Firmware loader initialized for the selected drive.");
            }
            catch (Exception ex)
            {
                logger.Error("Error initializing firmware loader: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the firmware loader window for the selected drive
        /// </summary>
        /// <param name="firmwareLoaderViewModel"></param>
        /// <param name="selectedDrive"></param>
        private void ShowDriveFirmwareLoader(FirmwareLoaderViewModel firmwareLoaderViewModel, IUiDrive selectedDrive)
        {
            try
            {
                List<IUiDrive> connectedDrives = null;

                // A drive that cannot launch the view gets an information dialog, and no popup is
                // created.
                if (!CanDriveFWViewLaunch(selectedDrive))
                {
                    this.messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(
                        localizationProvider.GetTranslation(TranslationKeys.TITLE_OPERATION_FAILED),
                        localizationProvider.GetTranslation(TranslationKeys.LOCAL_HOST_KEY_FILE_MISSING)?.ToUpper(System.Globalization.CultureInfo.InvariantCulture),
                        new System.Guid("451B6642-ACED-46E8-A03A-4E78AC297BCD"),
                        System.Windows.MessageBoxButton.OK));
                    return;
                }

                // The query completes before InitializeFirmwareViewModel receives the list, so the
                // cloud view model, the package selector and SubscribeToDriveEvent all get the
                // same connected drives.
                connectedDrives = driveService.GetAllConnectedDrives();

                FirmwareLoaderViewModel firmwareViewModel = firmwareLoaderViewModel;
                // A new popup window is created on each launch and owned by the application's main
                // window.
                DrivefirmwarePopUp firmwarePopUp = new DrivefirmwarePopUp();
                firmwarePopUp.DataContext = firmwareViewModel;
                firmwarePopUp.Owner = System.Windows.Application.Current.MainWindow;
                // Set before InitializeFirmwareViewModel because that method reads
                // selectedFirmwareLoaderTab as the current tab.
                selectedFirmwareLoaderTab = firmwareViewModel;
                InitializeFirmwareViewModel(connectedDrives, firmwareViewModel, selectedDrive);

                // If no row matches the drive's name, FirstOrDefault returns the default tuple, so
                // index 0 is selected. The same happens when the list is empty.
                firmwarePopUp.lvDrive.SelectedIndex = firmwareViewModel.DriveListAvailable
                    .Select((drive, index) => (drive, index))
                    .FirstOrDefault(item => item.drive.DriveName == selectedDrive.Name).index;
                // Show is non-modal, so the broadcasts below run while the popup is open.
                firmwarePopUp.Show();

                HandleUserFullControlHookIn();
                // Only true is published here; this method never publishes a matching false.
                eventAggregator.GetEvent<LockRefreshAndDisconnectEvent>().Publish(true);
            }
            catch (Exception ex)
            {
                // Any exception during launch, including the cast in CanDriveFWViewLaunch, is
                // logged and reported with an error dialog.
                logger.Error("Error launching firmware view" + ex.Message);
                this.messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(
                    localizationProvider.GetTranslation(TranslationKeys.TITLE_ERROR),
                    localizationProvider.GetTranslation(TranslationKeys.LOCAL_HOST_KEY_FILE_MISSING)?.ToUpper(System.Globalization.CultureInfo.InvariantCulture),
                    new System.Guid("19BC1F35-8389-4865-BEC6-97085207F41D"),
                    System.Windows.MessageBoxButton.OK));
            }
        }

        /// <summary>
        /// Event handler for "Show Firmware Loader" command
        /// </summary>
        /// <param name="owner"></param>
        private async void ShowFirmwareLoader(object owner)
        {
            // When any drive is connected, the active drive is launched directly and serial
            // discovery is skipped.
            var connectedDrives = driveService.GetAllConnectedDrives();
            if (connectedDrives != null && connectedDrives.Count > 0)
            {
                // Flags a channel carrying more than one distinct node. Example: drives on
                // (channel 1, node 0) and (1, 1) give true, while (1, 0) and (2, 0) give false.
                // Two drives with the same channel and node do not count.
                bool hasDuplicateDrives = connectedDrives
                    .GroupBy(p => new { p.Channel })
                    .Any(g => g.GroupBy(p => p.DriveNode).Count() > 1);
                IActiveDrive activeDrive = driveService.GetActiveDrive();
                LaunchFirmwareLoaderForDrive(activeDrive, hasDuplicateDrives);
                return;
            }

            // Other views are told the loader is active while discovery and device selection run.
            HandleUserFullControlHookIn();

            SerialPortDevice device;
            try
            {
                // Only cancellation is caught. Other exceptions leave this async void method after
                // the finally block runs.
                List<SerialPortDevice> devices = await connectedDrivesExplorer.DiscoverDrivesAsync();
                device = serialDevicesSelector.SelectDevice(devices, owner as System.Windows.Window);
            }
            catch (OperationCanceledException)
            {
                logger.Info("Drives Discovery Process cancelled.");
                return;
            }
            finally
            {
                // Always publishes inactive, even after a successful selection.
                // HandleDeviceDiscovered then publishes active again once the window opens.
                HandleUserHookInFinished();
            }

            // SerialPortDevice.Empty means the user made no selection, so nothing is opened.
            if (device == SerialPortDevice.Empty)
            {
                logger.Debug("No device selected - Cancelling FW Loader");
                return;
            }
            HandleDeviceDiscovered(device);
        }

        /// <summary>
        /// Launch FW Loader for the active drive
        /// </summary>
        /// <param name="drive"></param>
        /// <param name="hasDuplicateDrives"></param>
        private void LaunchFirmwareLoaderForDrive(IUiDrive drive, bool hasDuplicateDrives = false)
        {
            // A null or disconnected drive gets an error dialog and no analytics are published.
            if (drive == null || !drive.IsConnected)
            {
                logger.Debug("Drive is not connected - firmware loader is not launched");
                this.messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(
                    localizationProvider.GetTranslation(TranslationKeys.TITLE_ERROR),
                    localizationProvider.GetTranslation(TranslationKeys.LOCAL_HOST_KEY_FILE_MISSING)?.ToUpper(System.Globalization.CultureInfo.InvariantCulture),
                    new System.Guid("321E5DE2-A6F7-448F-B3BD-2298EF1B899E"),
                    System.Windows.MessageBoxButton.OK));
                return;
            }

            AttachToDrive(drive);

            // Analytics are sent only after AttachToDrive returns, and they record whether
            // duplicate channel nodes were found as the strings "True" or "False".
            usageAnalyticsCollector.PublishFormData("FirmwareLoader", null);
            usageAnalyticsCollector.PublishEventData("FirmwareLoaderLaunched",
                new Dictionary<string, string> { { "DuplicateDrives", hasDuplicateDrives ? "True" : "False" } },
                null);
        }

        /// <summary>
        /// Lauch FW Loader for selected device
        /// </summary>
        /// <param name="device"></param>
        private void HandleDeviceDiscovered(SerialPortDevice device)
        {
            List<FirmwareLoaderViewModel> firmwareLoaderViewModels = GetAllViewModels();

            // If a loader is already connected to the port, no new window is opened. Only a serial
            // loader is brought forward; when the first match is a drive loader, nothing happens.
            if (firmwareLoaderViewModels.Any(x => x.IsConnectedWith(device.Port)))
            {
                if (firmwareLoaderViewModels.First(x => x.IsConnectedWith(device.Port)) is SerialDeviceFirmwareLoaderViewModel)
                {
                    windowActivator.ActivateWindow<SerialDeviceFirmwareLoaderViewModel>(device.Port.Name, TabFactory.FirmwareCollectionView, true, null, null);
                }
                return;
            }

            // The initializer returns false for any view model that is not the serial type.
            // Otherwise it attaches the device before Initialize. The translation key is never
            // changed.
            windowActivator.ActivateWindow<SerialDeviceFirmwareLoaderViewModel>(device.Port.Name, TabFactory.FirmwareCollectionView, true,
                (IViewModel viewModel, ref string translationKey) =>
                {
                    SerialDeviceFirmwareLoaderViewModel serialDeviceViewModel = viewModel as SerialDeviceFirmwareLoaderViewModel;
                    if (serialDeviceViewModel == null)
                        return false;

                    serialDeviceViewModel.AttachToDevice(device);
                    serialDeviceViewModel.Initialize();
                    return true;
                },
                TabFactory.FirmwareCollectionView);

            // Announces the loader as active again after the discovery finally block announced it
            // inactive.
            HandleUserFullControlHookIn();
            usageAnalyticsCollector.PublishFormData("FirmwareLoader", null);
        }

        /// <summary>
        /// Call if any firmware upload happens, refresh the firmware view with updated version.
        /// </summary>
        /// <param name="identifiableEventArgs"></param>
        private void FirmwareUploadClosed(IdentifiableEventArgs identifiableEventArgs)
        {
            // Drives are fetched before the null check, so the query runs even when no drive tab
            // has been shown yet.
            List<IUiDrive> drives = driveService.GetAllConnectedDrives();
            IUiDrive selectedDrive = null;

            if (null == selectedFirmwareLoaderTab)
            {
                return;
            }

            // The tab gets the current drive list even if the selected drive is no longer
            // connected and the method stops below.
            selectedFirmwareLoaderTab.DriveServiceDetails = drives;
            DriveListUpdateAvailable selectedDriveDetails = selectedFirmwareLoaderTab.SelectedDriveDetails;

            if (selectedDriveDetails != null)
            {
                // Finds the first connected drive whose name matches the selected entry. No match
                // means the tab is left as is.
                for (int i = 0; i < drives.Count; i++)
                {
                    if (drives[i].Name == selectedDriveDetails.DriveName)
                    {
                        selectedDrive = drives[i];
                        break;
                    }
                }
            }

            if (selectedDrive == null)
            {
                return;
            }

            DriveFirmwareLoaderViewModel firmwareViewModel = selectedFirmwareLoaderTab as DriveFirmwareLoaderViewModel;
            firmwareViewModel.DriveType = selectedDrive.Type;
            firmwareViewModel.ControlBoardType = firmwareViewModel.GetDriveControlBoardType(selectedDrive);
            firmwareViewModel.SerialNumber = firmwareViewModel.GetDriveSerialNumber(selectedDrive);

            if (!string.IsNullOrEmpty(selectedDrive.DriveProperties.SystemSoftwareVersion))
            {
                string[] modelName = selectedDrive.DriveProperties.SystemSoftwareVersion.Split();

                if (modelName.Length > 1)
                {
                    firmwareViewModel.CurrentFirmwareVersion = modelName[0] + " " + modelName[1];
                }
            }

            firmwareViewModel.CurrentLoadingPackageVersion = selectedDrive.DriveProperties.LoadingPackageVersion;
            firmwareViewModel.UpdateStatusAvailable = firmwareViewModel.UpdateAvailableText;
            firmwareViewModel.UpdateStatusAvailableImage = "CirclePause";
            // Reattaches to the drive's current channel and node, since upload may have changed
            // its reported details, then reconfigures the package selector from the resulting
            // container.
            firmwareViewModel.AttachToDrive(selectedDrive.Channel, selectedDrive.DriveNode);

            PackageSelectorViewModel packageSelectorViewModel = selectedFirmwareLoaderTab.PackageSelectorViewModel as PackageSelectorViewModel;
            if (packageSelectorViewModel != null)
            {
                packageSelectorViewModel.ConfigureDeviceDetails((IDeviceContainer)firmwareViewModel.driveContainer);
            }

            FirmwareLoaderTabSelectorViewModel tabSelectorViewModel = selectedFirmwareLoaderTab.FirmwareLoaderTabSelectorViewModel as FirmwareLoaderTabSelectorViewModel;
            FirmwareUpdateCloudViewModel cloudViewModel = tabSelectorViewModel.FirmwareUpdateCloudViewModel as FirmwareUpdateCloudViewModel;

            // Builds a client the same way as FetchCloudFWDataAsync_Tab, using the cloud view
            // model's current token. An empty token shows the login requirement instead of
            // querying.
            var apiInstance = new DefaultApi();
            var configuration = new ClientConfiguration();
            configuration.BasePath = cloudViewModel.SettingsProvider["CyvoFenHostHttpsUrl"];
            apiInstance.Configuration = configuration;
            apiInstance.Configuration.AccessToken = cloudViewModel.Api.Configuration.AccessToken;

            if (string.IsNullOrEmpty(apiInstance.Configuration.AccessToken))
            {
                cloudViewModel.DisplayLoginMandateToUser();
                return;
            }

            // The cloud refresh runs on a worker task that this handler does not wait for.
            Task.Factory.StartNew(() => cloudViewModel.PopulateDataFromCloud(apiInstance, selectedDrive.Type));
        }

        /// <summary>
        /// Event handlers for "FirmwareViewLoaded" event
        /// </summary>
        /// <param name="e"></param>
        private void HandleFirmwareViewLoadedEvent(ContentActiveEventArgs e)
        {
            // A null argument is ignored.
            if (e == null) return;

            // The menu command is active exactly when the most recent broadcast says no firmware
            // view is active.
            if (showFirmwareLoaderCommand != null)
                showFirmwareLoaderCommand.IsActive = !e.IsActive;
        }

        /// <summary>
        /// Informs other views that firmware is being loaded and sets
        /// whether they should be active or not
        /// </summary>
        /// <param name="e"></param>
        private void HandleFirmwareViewLoadedEventCm(bool e)
        {
            logger.Debug(string.Format("Broadcasting to Other Views, the Firmware Manager View is Active:{0}", e));

            // Every subscriber receives this, including this launcher's own
            // HandleFirmwareViewLoadedEvent.
            eventAggregator.GetEvent<FirmwareViewLoadedEvent>().Publish(new ContentActiveEventArgs() { IsActive = e });
        }
    }
}
