/*
 * Wires the module's menu entries and drive navigation icons to the windows it opens, and releases
 * its resources on shutdown. Initialize registers three menu commands and three icon entries whose
 * double-click handlers open a service reporting, register drive or search drive window through
 * WindowActivator. Windows are keyed either by drive name, channel and node, by a running counter,
 * or by serial number. Service reporting windows first load the wizard configurations, and search
 * drive windows first load the drive structure for a serial number. The serial number comes from
 * the drive or from the serial number window, which shares the windowActivatorIsExecuted flag with
 * the search command's CanExecute.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.Providers;
using Core.Modules.DrivesInstalledBase.ViewModels.ServiceReporting;
using Core.Modules.DrivesInstalledBase.ViewsModels;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Core.CustomWizard.Models;
using Core.Icons;

namespace Core.Modules.DrivesInstalledBase
{
    [Module(ModuleName = "DrivesInstalledBaseModule")]
    [ModuleDependency("DriveNavigationModule")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("MenubarModule")]
    public partial class DrivesInstalledBaseModule : BaseModuleWithWindowActivator
    {
        public override void Initialize()
        {
            // The base setup runs first, before any menu or navigation entries are added.
            base.Initialize();

            // Each menu entry pairs a translation key with a command field; the last argument is a
            // second key passed to the menubar for the same entry.
            MenubarManager.Add(ModuleName, "DriveStructCreation_Title", createWizardCommand, null, MenubarCategory.System, null, "Menubar_CreateServiceReport");

            MenubarManager.Add(ModuleName, "_SearchDrive", startSearchDriveCommand, null, MenubarCategory.System, null, "_ChangeToDib");

            MenubarManager.Add(ModuleName, "_RegisterDrive", registerDriveCommand, null, MenubarCategory.System, null, "_Tools");

            IconService.RegisterIcon("DrivesServiceWindow_Title", typeof(CreateServiceReportIcon));
            // The icon is registered under the same key that names the navigation item, and the
            // operator field is passed by ref so the call can assign it; the lambda forwards the
            // clicked node's name, channel and node to its handler.
            AddDriveNavigationItem("DrivesServiceWindow_Title", ref ServiceReportingNodeIconOperator,
                (serialNumber, channel, node) => serviceReportingNodeIconOperator_MouseDoubleClick(serialNumber, channel, node));

            IconService.RegisterIcon("DeviceDataWindow_Location", typeof(RegisterDriveIcon));
            AddDriveNavigationItem("DeviceDataWindow_Location", ref RegisterDrive_driveNavIconOperator,
                (serialNumber, channel, node) => RegisterDrive_MouseDoubleClick(serialNumber, channel, node));

            IconService.RegisterIcon("DeviceDataWindow_IsLocationEquals", typeof(SearchDriveServiceIcon));
            AddDriveNavigationItem("DeviceDataWindow_IsLocationEquals", ref AddChangeDrivesToDib_DriveNavIconOperator,
                (serialNumber, channel, node) => AddChangeNodeToDib_MouseDoubleClick(serialNumber, channel, node));
        }

        public override void ShutDown()
        {
            base.ShutDown();
            // Dispose runs after the base shutdown, so the base class still sees the module's
            // fields while it shuts down.
            Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            // The isDisposed guard makes repeated calls do nothing here; only the base Dispose is
            // called again.
            if (!isDisposed)
            {
                // Managed fields are released only on an explicit dispose, not when disposing is
                // false.
                if (disposing)
                {
                    coreSettings = null;
                    customLogger = null;
                    driveStructureProcessor = null;

                    if (searchDriveProcessView != null)
                    {
                        searchDriveProcessView.Dispose();
                        searchDriveProcessView = null;
                    }

                    _eventAggregator = null;
                    windowActivatorIsExecuted = false;

                    if (MessageWindow != null)
                    {
                        MessageWindow.Dispose();
                        MessageWindow = null;
                    }

                    if (dibRestConnector != null)
                    {
                        dibRestConnector.Dispose();
                        dibRestConnector = null;
                    }

                    if (dibConfigurationConnector != null)
                    {
                        dibConfigurationConnector.Dispose();
                        dibConfigurationConnector = null;
                    }

                    if (registerDriveWindow != null)
                    {
                        // The Closed handler is removed before disposing, so a later close event
                        // cannot reach this module.
                        registerDriveWindow.Closed -= closedWindowRegistrationDrive;
                        registerDriveWindow.Dispose();
                        registerDriveWindow = null;
                    }

                    DriveService = null;
                    MenubarManager = null;
                    createWizardCommand = null;
                    startSearchDriveCommand = null;

                    // The register view is cleared before the reference is dropped.
                    _registerView?.Clear();
                    _registerView = null;
                }

                isDisposed = true;
            }

            // The base Dispose runs on every call, including repeated ones.
            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // Each navigation item name is refreshed under the same key it was added with in
            // Initialize, so its label follows the new language.
            UpdateDriveNavigationItemName("DrivesServiceWindow_Title", ref ServiceReportingNodeIconOperator);
            UpdateDriveNavigationItemName("DeviceDataWindow_Location", ref RegisterDrive_driveNavIconOperator);
            UpdateDriveNavigationItemName("DeviceDataWindow_IsLocationEquals", ref AddChangeDrivesToDib_DriveNavIconOperator);

            base.OnLanguageChanging(sender, e);
        }


        /// <summary>
        /// CanExecute of the search drive command.
        /// The command can only execute while the serial number window is not open.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool StartSearchDriveCommand_CanExecute(object parameter)
        {
            // windowActivatorIsExecuted is true from StartSearchDrive_Click until the serial
            // number window closes, which disables the search command in that time.
            return !windowActivatorIsExecuted;
        }

        private bool menuitemServiceReporting_CanExecute(object parameter)
        {
            return true;
        }
        /// <summary>
        /// Loads the wizard configurations and creates the updater that initializes the service reporting view model.
        /// Returns null when the configurations could not be loaded.
        /// </summary>
        /// <returns></returns>
        private async Task<ViewModelUpdater> menuItemCreateNewChange_ClickAsync()
        {
            try
            {
                // The settings flag is passed on unchanged, so whether the template is downloaded
                // again is decided by the connector.
                var configurations = await dibConfigurationConnector.GetConfigurations(coreSettings.AlwaysDownloadTemplateFromDibService);

                if (configurations.IsFailed)
                {
                    string translatedTitle = LocalizationProvider.GetTranslation("ConnectionTest_FailedConnection_Title");
                    // The first error message from the result is shown; when there is none, the
                    // translated fallback text gets the module name inserted with invariant
                    // culture.
                    string translatedMessage = configurations.Errors?.FirstOrDefault()?.Message
                        ?? string.Format(CultureInfo.InvariantCulture, LocalizationProvider.GetTranslation("WindowSerialNumber_CouldntInitialize_TitleMessage"), "Drives Installed Base");
                    MessageWindow.Show(translatedMessage, translatedTitle, MessageBoxButton.OK, MessageBoxImage.Error);

                    return null;
                }

                // The configurations are captured by the closure and used later, when
                // WindowActivator runs the updater on the new view model.
                return new ViewModelUpdater((IViewModel viewModel, ref string translationKey) =>
                 {
                     ServiceReportingViewModel serviceReportingViewModel = viewModel as ServiceReportingViewModel;

                     // A view model of another type is left untouched and reported as not updated
                     // by returning false.
                     if (serviceReportingViewModel == null)
                         return false;

                     serviceReportingViewModel.Initialize(configurations.Value);

                     return true;

                 });
            }
            catch (Exception ex)
            {
                // Any exception while loading is shown as a generic message and logged in full;
                // returning null tells both callers to open no window.
                string translatedTitle = LocalizationProvider.GetTranslation("DeviceInformationWindow_SerialNumber");
                string translatedMessage = string.Format(LocalizationProvider.GetTranslation("WindowSerialNumber_CouldntInitialize_TitleMessage"), "Drives Installed Base");

                MessageWindow.Show(translatedMessage, translatedTitle, MessageBoxButton.OK);

                this.customLogger.Error(ex.ToString());
                return null;
            }
        }
        /// <summary>
        /// Reads the serial number of the drive.
        /// Returns string.Empty and informs the user when the drive or its serial number is missing.
        /// </summary>
        /// <param name="driveName"></param>
        /// <param name="channel"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private string serialNumber_MouseDoubleClick(string driveName, int channel, int node)
        {
            string msgHeader = LocalizationProvider.GetTranslation("DeviceInformationWindow_SerialNumber");

            // The drive is looked up by channel and node; the drive name is used only in the
            // messages.
            IUiDrive drive = DriveService.GetDrive(channel, node);

            if (drive is null)
            {
                string msgBODY = string.Format(LocalizationProvider.GetTranslation("DriveOverview_OnEmpty_Error"), driveName);

                MessageWindow.Show(msgBODY, msgHeader, MessageBoxButton.OK);
                return string.Empty;
            }

            DevInfo curDevInfo = drive.GetDeviceInfo(DevInfoCode.SerialNumber);

            // A missing device info entry and an empty value are both treated as no serial number.
            if (string.IsNullOrEmpty(curDevInfo?.ValueString))
            {
                string msgBox = string.Format(LocalizationProvider.GetTranslation("DevInfoWindow_TitleMessage"), driveName);

                MessageWindow.Show(msgBox, msgHeader, MessageBoxButton.OK);
                return string.Empty;
            }

            // Callers treat string.Empty as failure, so only a non-empty serial number leaves this
            // method.
            return curDevInfo.ValueString;
        }
        /// <summary>
        /// Creates the service reporting view model of the clicked node when it doesn't exist yet.
        /// Afterwards brings the view model into the view.
        /// </summary>
        /// <param name="driveName"></param>
        /// <param name="channel"></param>
        /// <param name="node"></param>
        private async void serviceReportingNodeIconOperator_MouseDoubleClick(string driveName, int channel, int node)
        {
            // The updater stays null when a window for this node already exists, so no
            // configurations are loaded for it.
            ViewModelUpdater updater = null;

            if (!WindowActivator.IsExist<ServiceReportingViewModel>(driveName, channel, node))
            {
                updater = await menuItemCreateNewChange_ClickAsync();

                // When loading failed, the user has already seen a message, so nothing more is
                // done.
                if (updater == null)
                    return;
            }

            // The window is keyed by drive name, channel and node, so a second double-click on the
            // same node finds the existing window.
            WindowActivator.ActivateWindow<ServiceReportingViewModel>(driveName, channel, node, "DrivesServiceWindow_Title", updater, null);
        }
        /// <summary>
        /// Reads the serial number of the clicked node and looks the drive up.
        /// </summary>
        /// <param name="driveName"></param>
        /// <param name="channel"></param>
        /// <param name="node"></param>
        private void AddChangeNodeToDib_MouseDoubleClick(string driveName, int channel, int node)
        {
            // The messages for a missing drive or serial number are already shown inside this
            // call.
            string serialNumber = serialNumber_MouseDoubleClick(driveName, channel, node);

            if (string.IsNullOrEmpty(serialNumber))
                return;

            // showSerialNumber is async void, so this handler returns before the lookup finishes.
            showSerialNumber(serialNumber);
        }
        /// <summary>
        /// Brings the register drive view of the clicked node into the view.
        /// Without internet connection an error message is shown instead.
        /// </summary>
        /// <param name="driveName"></param>
        /// <param name="channel"></param>
        /// <param name="node"></param>
        private void RegisterDrive_MouseDoubleClick(string driveName, int channel, int node)
        {
            // The connection is checked on every double-click, before any window is looked up or
            // created.
            if (!hasInternetConnection_connectionValidator.IsConnected())
            {
                string errorHeader = LocalizationProvider.GetTranslation("ConnectionTest_FailedConnection_Title");
                string errorBody = string.Format(LocalizationProvider.GetTranslation("ConnectionTest_FailedConnection_ServicedReport"), "Drives Installed Base");

                MessageWindow.ShowDialog(errorBody, errorHeader, MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }

            // No updater is passed, so the register drive view gets no initialization step from
            // this module.
            WindowActivator.ActivateWindow<RegisterDriveViewProvider>(driveName, channel, node, "DialogRegisterDriveWindow_Header", null, null);
        }
        /// <summary>
        /// Opens a new register drive view.
        /// Without internet connection an error message is shown instead.
        /// </summary>
        /// <param name="parameter"></param>
        private void menuItemRegisterDrive_Click(object parameter)
        {
            if (!hasInternetConnection_connectionValidator.IsConnected())
            {
                string errorHeader = LocalizationProvider.GetTranslation("ConnectionTest_FailedConnection_Title");
                string errorBody = string.Format(LocalizationProvider.GetTranslation("ConnectionTest_FailedConnection_ServicedReport"), "Drives Installed Base");

                MessageWindow.ShowDialog(errorBody, errorHeader, MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }

            // The counter is raised before use, so each click gets a fresh key, for example "1" on
            // the first click and "2" on the next, and opens a separate window.
            ++registerDriveNumber;
            WindowActivator.ActivateWindow<RegisterDriveViewProvider>(registerDriveNumber.ToString(), "DialogRegisterDriveWindow_Header", true, null, null);
        }
        /// <summary>
        /// Opens a new service reporting view initialized with the wizard configurations.
        /// </summary>
        /// <param name="parameter"></param>
        private async void menuItemServiceReporting_Click(object parameter)
        {
            // Configurations are loaded before the counter changes, so a failed load uses up no
            // window number.
            ViewModelUpdater updater = await menuItemCreateNewChange_ClickAsync();

            if (updater == null)
                return;

            // nodeNumber works like registerDriveNumber but counts service reporting windows
            // separately.
            ++nodeNumber;
            WindowActivator.ActivateWindow<ServiceReportingViewModel>(nodeNumber.ToString(), "DrivesServiceWindow_Title", true, updater, null);
        }
        /// <summary>
        /// Called when the serial number window is closed.
        /// Unhooks the event handler and looks the entered serial number up when the dialog was confirmed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closedWindowRegistrationDrive(object sender, EventArgs e)
        {
            try
            {
                // The flag is reset first, so the search command is usable again even if the
                // lookup below throws.
                windowActivatorIsExecuted = false;

                // A window closed without confirming ends here; the finally block still runs.
                if (!registerDriveWindow.DialogResult)
                {
                    return;
                }

                // showSerialNumber is async void and is not awaited, so the finally block runs as
                // soon as the lookup starts.
                showSerialNumber(registerDriveWindow.SerialNumber);
            }
            finally
            {
                // The handler is removed on each close because StartSearchDrive_Click adds it
                // again on each opening, which keeps one subscription per shown window.
                registerDriveWindow.Closed -= closedWindowRegistrationDrive;
                windowActivatorIsExecuted = false;
                (startSearchDriveCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            }
        }
        /// <summary>
        /// Shows the serial number window, unless it is already open.
        /// </summary>
        /// <param name="parameter"></param>
        private void StartSearchDrive_Click(object parameter)
        {
            // Telemetry is published on every click, also when the window is already open and the
            // method returns.
            telemetryPublisher.PublishFormData("DrivesInstalledBase_SearchDrive", null);

            if (windowActivatorIsExecuted)
                return;

            // The flag is set before the window is shown, so a second click during Show returns at
            // the check above.
            windowActivatorIsExecuted = true;
            // The Closed handler is added only for this opening and removed again in
            // closedWindowRegistrationDrive.
            registerDriveWindow.Closed += closedWindowRegistrationDrive;
            registerDriveWindow.Show();

            (startSearchDriveCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }
        /// <summary>
        /// Shows the drive by the serial number.
        /// When no window exists for the serial number, the drive structure is loaded
        /// and a Core.Lib.Interface.ViewModelUpdater is created for the new window.
        /// </summary>
        /// <param name="serialNumber"></param>
        private async void showSerialNumber(string serialNumber)
        {
            // A null translation falls back to an empty title.
            string title = LocalizationProvider.GetTranslation("CA_DevInfoWindow_LocationMessage") ?? "";
            ViewModelUpdater updater = null;

            // Drive data is fetched only when no search window exists for this serial number;
            // otherwise the existing window is activated with a null updater.
            if (!WindowActivator.IsExist<SearchDriveViewModel>(serialNumber))
            {
                // A failed browser or authentication check ends the lookup without a message from
                // this method.
                if (!dibRestConnector.IsBrowserAcceptable())
                {
                    return;
                }

                if (!dibRestConnector.InitializeAuthenticationCode())
                {
                    return;
                }

                // The drive structure is fetched by serial number before any window is created.
                DIBDriveStructure dibDrive = await driveStructureProcessor.GetDriveStructureAsync(serialNumber);

                // A null or empty structure ends silently; only the Canceled value leads to the
                // not-found message below.
                if (DIBDriveStructure.IsNullOrEmpty(dibDrive))
                {
                    return;
                }

                // Canceled is checked after IsNullOrEmpty, so it must not count as empty for this
                // message to appear.
                if (dibDrive == DIBDriveStructure.Canceled)
                {
                    string header = LocalizationProvider.GetTranslation("DeviceInformationWindow_SerialNumber");
                    string message = string.Format(LocalizationProvider.GetTranslation("DIB_LookUpNotSucessful_DriveNotFound_Body_1"),
                         serialNumber);

                    MessageWindow.Show(message, header, MessageBoxButton.OK);
                    return;
                }

                // The fetched structure is captured here and handed to the view model when the
                // window is created.
                updater = new ViewModelUpdater((IViewModel viewModel, ref string translationKey) =>
                {
                    var model = viewModel as SearchDriveViewModel;
                    if (model == null)
                    {
                        return false;
                    }

                    // The window's translation key becomes the translated title plus the serial
                    // number, for example "<title> / 12345" for serial number 12345, translated
                    // again when the updater runs.
                    translationKey = LocalizationProvider.GetTranslation("CA_DevInfoWindow_LocationMessage") + " / " + serialNumber;
                    model.InitializeData(dibDrive);

                    return true;
                });
            }

            // The serial number is the window key, which matches the IsExist check above.
            WindowActivator.ActivateWindow<SearchDriveViewModel>(serialNumber,
                title,
                false,
                updater,
                null);
        }
    }
}
