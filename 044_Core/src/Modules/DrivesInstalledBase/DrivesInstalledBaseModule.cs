/*
 * Adds service menu commands and drive navigation bar items that open service report, drive
 * registration and drive search windows, and releases the module's services on shutdown. Service
 * report paths first load wizard configurations through GetUpdater and hand the activator a
 * ViewModelUpdater that seeds the new view model. Search paths get a serial number, either from a
 * dialog or from a connected drive, and pass it to SearchDrive, which queries the drive structure
 * and opens one window per serial number. The flag _isSearchDriveWindowActive is shared by the
 * search command and the dialog close handler, so only one serial number dialog is open at a time.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.Providers;
using Core.Modules.DrivesInstalledBase.Views;
using Core.Modules.DrivesInstalledBase.ViewModels.ServiceReporting;
using Core.Modules.DrivesInstalledBase.ViewsModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;

using System;
using System.Threading.Tasks;
using System.Windows;

using Core.CustomWizard.Models;
using System.Globalization;
using System.Linq;



namespace Core.Modules.DrivesInstalledBase
{
    [Module(ModuleName = nameof(DrivesInstalledBaseModule))]
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("DriveNavigationModule")]
    [ModuleDependency("WindowManagerModule")]
    public partial class DrivesInstalledBaseModule : BaseModuleWithWindowActivator
    {
        #region methods

        #region overrides

        public override void Initialize()
        {
            base.Initialize();

            // Bluetooth devices that show up after start-up get their own navigation entries
            // through OnBluetoothDeviceAdded.
            _eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(OnBluetoothDeviceAdded);

            // The three Service menu entries are bound to the register, search and service report
            // commands, each with its own tooltip key.
            _menubarItemCollection.Add(ModuleName, MenubarKeys.ServiceMenu_RegisterDrive, _registerDriveCommand, null, MenubarCategory.Service, null, DrivesInstalledBaseModuleKeys.MenubarToolTip_RegisterDrive);
            _menubarItemCollection.Add(ModuleName, MenubarKeys.ServiceMenu_SearchDrive, _searchDriveCommand, null, MenubarCategory.Service, null, DrivesInstalledBaseModuleKeys.MenubarToolTip_SearchDrive);
            _menubarItemCollection.Add(ModuleName, MenubarKeys.ServiceMenu_ServiceReport, _serviceReportCommand, null, MenubarCategory.Service, null, DrivesInstalledBaseModuleKeys.MenubarToolTip_ServiceReport);

            // icon registration
            IconService.RegisterIcon(DrivesInstalledBaseModuleKeys.CreateServiceReport, typeof(Icons.CreateServiceReportIcon));
            // The icon is registered under the same key before the navigation item is added. The
            // item field is passed by ref so the stored item can later be renamed in
            // OnLanguageChanging.
            AddDriveNavigationItem(DrivesInstalledBaseModuleKeys.CreateServiceReport, ref _naviItemServiceReport, CreateServiceReportFromNavigationBar);

            IconService.RegisterIcon(DrivesInstalledBaseModuleKeys.DriveName_DIP, typeof(Icons.RegisterDriveIcon));
            AddDriveNavigationItem(DrivesInstalledBaseModuleKeys.DriveName_DIP, ref _naviItemDIP, ConnectDIPDriveFromNavigationBar);

            IconService.RegisterIcon(DrivesInstalledBaseModuleKeys.DriveName_DIB, typeof(Icons.SearchDriveServiceIcon));
            // The Bluetooth drive entry uses the disconnect icon, and its handler closes Bluetooth
            // communication instead of opening a window.
            IconService.RegisterIcon(DrivesInstalledBaseModuleKeys.DriveName_BLUETOOTHDRIVE, typeof(Icons.DisconnectIcon));

            AddDriveNavigationItem(DrivesInstalledBaseModuleKeys.DriveName_DIB, ref _naviItemDIB, ConnectDIBDriveFromNavigationBar);
            AddDriveNavigationItem(DrivesInstalledBaseModuleKeys.DriveName_BLUETOOTHDRIVE, ref _naviItemBluetoothDrive, DisconnectBluetoothDriveFromNavigationBar);
        }

        public override void ShutDown()
        {
            base.ShutDown();
            // The base shutdown runs first, then Dispose releases this module's services and
            // providers.
            Dispose();
        }

        /// <summary>
        /// Releases the resources of this module.
        /// </summary>
        /// <param name="disposing">
        /// <c>True</c> if get called Dispose method, otherwise it is get called by finalizer.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The _disposed guard makes repeated calls do nothing for this class, but base.Dispose
            // is still called every time.
            if (!_disposed)
            {
                // Managed members are released only on an explicit Dispose, not when called from
                // the finalizer.
                if (disposing)
                {
                    _settings = null;
                    _logger = null;
                    _driveStructureProvider = null;

                    if (_dibService != null)
                    {
                        _dibService.Dispose();
                        _dibService = null;
                    }

                    _fileSystem = null;
                    _isSearchDriveWindowActive = false;

                    if (_messageProvider != null)
                    {
                        _messageProvider.Dispose();
                        _messageProvider = null;
                    }

                    if (_dibRestConnector != null)
                    {
                        _dibRestConnector.Dispose();
                        _dibRestConnector = null;
                    }

                    if (_wizardConfigurationService != null)
                    {
                        _wizardConfigurationService.Dispose();
                        _wizardConfigurationService = null;
                    }

                    if (_serialNumberWindowProvider != null)
                    {
                        // The Closed handler is removed before the provider is disposed, so the
                        // provider no longer holds a reference to this module's handler.
                        _serialNumberWindowProvider.Closed -= OnSerialNumberWindowClosed;
                        _serialNumberWindowProvider.Dispose();
                        _serialNumberWindowProvider = null;
                    }

                    _driveService = null;
                    _menubarItemCollection = null;
                    _registerDriveCommand = null;
                    _searchDriveCommand = null;

                    if (_openWindows != null)
                    {
                        _openWindows.Clear();
                        _openWindows = null;
                    }
                }

                // The flag is set on both the explicit and the finalizer path, so this class's
                // cleanup runs at most once.
                _disposed = true;
            }

            base.Dispose(disposing);
        }

        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // Each navigation item is renamed with the current translation of its key before the
            // base class handles the language change.
            base.UpdateDriveNavigationItemName(DrivesInstalledBaseModuleKeys.CreateServiceReport, ref _naviItemServiceReport);
            base.UpdateDriveNavigationItemName(DrivesInstalledBaseModuleKeys.DriveName_DIP, ref _naviItemDIP);
            base.UpdateDriveNavigationItemName(DrivesInstalledBaseModuleKeys.DriveName_DIB, ref _naviItemDIB);
            base.UpdateDriveNavigationItemName(DrivesInstalledBaseModuleKeys.DriveName_BLUETOOTHDRIVE, ref _naviItemBluetoothDrive);
            base.OnLanguageChanging(sender, e);
        }
        #endregion

        #region DelegateCommand methods
        /// <summary>
        /// The search command is disabled while the serial number dialog is open.
        /// ExecuteSearchDriveCommand and OnSerialNumberWindowClosed raise CanExecuteChanged so the
        /// UI re-reads this value.
        /// </summary>
        private bool CanExecuteSearchDriveCommand(object o)
        {
            return !_isSearchDriveWindowActive;
        }
        private bool CanExecuteConnectDibAsync(object o)
        {
            // Connecting to DIB is never blocked by this check.
            return true;
        }

        private async Task<ViewModelUpdater> GetUpdater()
        {
            try
            {
                // Configurations are loaded according to the AlwaysDownloadTemplateFromDibService
                // setting. Every failure shows a message and returns null, and callers treat null
                // as a signal to abort without opening a window.
                var configurations = await _wizardConfigurationService.GetConfigurations(_settings.AlwaysDownloadTemplateFromDibService);
                if (configurations.IsFailed)
                {
                    string title = LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.MessageErrorTitle);
                    string errorMessage = null;
                    // The first reported error's message is preferred. If there are no errors, or
                    // its message is null, the localized fallback with the helpdesk contact
                    // formatted in is used instead.
                    var firstError = configurations.Errors?.FirstOrDefault();
                    if (firstError != null)
                    {
                        errorMessage = firstError.Message;
                    }

                    if (errorMessage == null)
                    {
                        errorMessage = string.Format(CultureInfo.InvariantCulture, LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.DibServiceFailToGetWizardConfigurationMessage), DrivesInstalledBaseModuleKeys.HelpdeskContact);
                    }

                    _messageProvider.Show(errorMessage, title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                // The updater initializes only a ServiceReportingViewModel with the loaded
                // configurations and returns false for any other view model. It leaves
                // translationKey unchanged.
                return new ViewModelUpdater(
                        (IViewModel viewModel, ref string translationKey) =>
                    {
                        if (viewModel is ServiceReportingViewModel configModel)
                        {
                            configModel.Initialize(configurations.Value);
                            return true;
                        }

                        return false;
                    });
            }
            catch (Exception ex)
            {
                // On an exception the user sees the generic configuration failure message without
                // an error icon, and the full exception text goes to the log.
                string title = LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.MessageErrorTitle);
                string message = string.Format(LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.DibServiceFailToGetWizardConfigurationMessage), DrivesInstalledBaseModuleKeys.HelpdeskContact);
                _messageProvider.Show(message, title, MessageBoxButton.OK);
                _logger.Error(ex.ToString());
                return null;
            }
        }

        private async void ExecuteServiceReportCommand(object o)
        {
            // This is async void, so the caller does not wait for the configuration download, and
            // exceptions after the await are not returned to it.
            var updater = await this.GetUpdater();
            if (updater == null)
            {
                return;
            }

            // The counter advances only after a successful load, so failed attempts use no window
            // number. The first successful report opens under key "1", the next under "2".
            int count = _serviceReportWindowCount + 1;
            _serviceReportWindowCount = count;

            this.WindowActivator.ActivateWindow<ServiceReportingViewModel>(count.ToString(), DrivesInstalledBaseModuleKeys.WindowTitle_ServiceReport, true, updater, null);
        }

        private void ExecuteRegisterDriveCommand(object o)
        {
            // The register window opens only with an internet connection. Otherwise no counter is
            // used and the no-connection dialog is shown.
            if (_internetConnectionValidator.IsConnected())
            {
                int count = _registerDriveWindowCount + 1;
                _registerDriveWindowCount = count;

                this.WindowActivator.ActivateWindow<RegisterDriveViewProvider>(count.ToString(), DrivesInstalledBaseModuleKeys.DIPBrowserTitle, true, null, null);
                return;
            }

            ShowNoInternetConnectionMessage();
        }

        private void ExecuteSearchDriveCommand(object o)
        {
            // Telemetry is published on every call, even when the dialog is already open and
            // nothing else happens.
            _telemetryService.PublishFormData(DrivesInstalledBaseModuleKeys.FormData_SearchDrive, null);

            if (_isSearchDriveWindowActive)
            {
                return;
            }

            _isSearchDriveWindowActive = true;
            // The handler is attached each time the dialog opens. OnSerialNumberWindowClosed
            // detaches it again, so it is never attached twice.
            _serialNumberWindowProvider.Closed += OnSerialNumberWindowClosed;
            _serialNumberWindowProvider.Show();

            // This disables the menu entry while the dialog is open.
            _searchDriveCommand?.RaiseCanExecuteChanged();
        }

        private void OnSerialNumberWindowClosed(object sender, EventArgs e)
        {
            try
            {
                _isSearchDriveWindowActive = false;

                // A search runs only when the dialog was confirmed. A cancelled dialog just
                // re-enables the command.
                if (_serialNumberWindowProvider.DialogResult)
                {
                    SearchDrive(_serialNumberWindowProvider.SerialNumber);
                }
            }
            finally
            {
                // The finally block always detaches the handler, clears the flag and re-enables
                // the command, even if reading the dialog result or starting the search throws.
                _serialNumberWindowProvider.Closed -= OnSerialNumberWindowClosed;
                _isSearchDriveWindowActive = false;
                _searchDriveCommand?.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region connect drives from navigation bar

        private void OnBluetoothDeviceAdded(DriveNotificationEventArgs args)
        {
            // Each added Bluetooth device adds Bluetooth versions of the service report, DIP and
            // DIB entries. The arguments are not used, and the disconnect entry is not added here.
            AddDriveNavigationItemBluetoothDrive(DrivesInstalledBaseModuleKeys.CreateServiceReport, ref _naviItemServiceReport, CreateBluetoothServiceReportFromNavigationBar);
            AddDriveNavigationItemBluetoothDrive(DrivesInstalledBaseModuleKeys.DriveName_DIP, ref _naviItemDIP, ConnectBluetoothDIPDriveFromNavigationBar);
            AddDriveNavigationItemBluetoothDrive(DrivesInstalledBaseModuleKeys.DriveName_DIB, ref _naviItemDIB, ConnectBluetoothDIBDriveFromNavigationBar);
        }

        private void DisconnectBluetoothDriveFromNavigationBar(string driveName, int channel, int node)
        {
            // Name, channel and node are ignored, and only the Bluetooth communication is closed.
            _driveService.CloseBluetoothCommunication();
        }

        private string GetSerialNumberFromDrive(string driveName, int channel, int node)
        {
            string title = LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.MessageErrorTitle);

            IBaseDrive drive = null;
            // An attached Bluetooth drive is preferred when RefreshDriveLimitStatus returns true.
            // Otherwise the drive is looked up by channel and node.
            if (_driveService.RefreshDriveLimitStatus() && _driveService.AttachedBluetoothDrive != null)
            {
                drive = _driveService.AttachedBluetoothDrive;
            }
            else
            {
                drive = _driveService.GetDrive(channel, node);
            }

            if (drive == null)
            {
                string message = string.Format(LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.MessageNoDriveConnected), driveName);
                _messageProvider.Show(message, title, MessageBoxButton.OK);
                // Returning an empty string tells callers, which test with IsNullOrEmpty, that a
                // message has already been shown and nothing more should happen.
                return string.Empty;
            }

            DevInfo serialNumberInfo = drive.GetDeviceInfo(DevInfoCode.SERIAL);
            // Both a missing device info entry and an empty serial value count as no serial
            // number.
            if (string.IsNullOrEmpty(serialNumberInfo?.ValueString))
            {
                string message = string.Format(LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.MessageNoSerialNumber), driveName);
                _messageProvider.Show(message, title, MessageBoxButton.OK);
                return string.Empty;
            }

            return serialNumberInfo.ValueString;
        }

        private void ConnectDIBDriveFromNavigationBar(string driveName, int channel, int node)
        {
            string serialNumber = GetSerialNumberFromDrive(driveName, channel, node);

            if (string.IsNullOrEmpty(serialNumber))
            {
                return;
            }

            // Navigation bar DIB lookups reuse the same search path as the serial number dialog.
            SearchDrive(serialNumber);
        }

        private async void SearchDrive(string serialNumber)
        {
            var msg = LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.DIBBrowserTitle);
            // A missing translation gives an empty window title instead of null.
            if (msg == null)
            {
                msg = "";
            }

            ViewModelUpdater updater = null;

            // when window is already open, just open it, otherwise query
            if (this.WindowActivator.IsExist<SearchDriveViewModel>(serialNumber) == false)
            {
                // Because of short-circuiting, the authentication code is initialized only when
                // the browser check passes. Either failure ends the search without a message here.
                if (_dibRestConnector.IsBrowserAcceptable() == false || _dibRestConnector.InitializeAuthenticationCode() == false)
                {
                    return;
                }

                var dibDrive = await _driveStructureProvider.GetDriveStructureAsync(serialNumber);

                // A null or empty structure ends the search silently. Only the Canceled result
                // shows a connection failure message that names the serial number.
                if (DIBDriveStructure.IsNullOrEmpty(dibDrive))
                {
                    return;
                }

                if (dibDrive == DIBDriveStructure.Canceled)
                {
                    string title = LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.MessageErrorTitle);
                    string errorMessage = string.Format(LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.DIBServiceFailConnectionMessage), serialNumber);
                    _messageProvider.Show(errorMessage, title, MessageBoxButton.OK);
                    return;
                }

                updater =
                    (IViewModel viewModel, ref string translationKey) =>
                    {
                        if (viewModel is SearchDriveViewModel configModel)
                        {
                            // The window title is replaced with the translated browser title, " :
                            // " and the serial number. For serial ABC123 it ends in " : ABC123".
                            translationKey = LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.DIBBrowserTitle) + " : " + serialNumber;

                            configModel.InitializeData(dibDrive);
                            return true;
                        }

                        return false;
                    };
            }

            this.WindowActivator.ActivateWindow<SearchDriveViewModel>(serialNumber, msg, false, updater, null);
        }

        private void ConnectDIPDriveFromNavigationBar(string driveName, int channel, int node)
        {
            if (_internetConnectionValidator.IsConnected())
            {
                // DIP registration windows opened from the navigation bar are keyed by drive name,
                // channel and node instead of a counter.
                this.WindowActivator.ActivateWindow<RegisterDriveViewProvider>(driveName, channel, node, DrivesInstalledBaseModuleKeys.DIPBrowserTitle, null, null);
                return;
            }

            ShowNoInternetConnectionMessage();
        }

        private void ShowNoInternetConnectionMessage()
        {
            string title = LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.MessageNoInternetTitle);
            string message = string.Format(LocalizationProvider.GetTranslation(DrivesInstalledBaseModuleKeys.MessageNoInternetConnection), DrivesInstalledBaseModuleKeys.HelpdeskContact);
            // Unlike the other messages in this module, this one uses ShowDialog and an error
            // icon.
            _messageProvider.ShowDialog(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        #endregion
        #region connect drives from navigation bar bluetooth

        /// <summary>
        /// The isBluetoothDrive parameter is not used. This behaves exactly like
        /// ConnectDIBDriveFromNavigationBar, including its preference for an attached Bluetooth
        /// drive.
        /// </summary>
        private void ConnectBluetoothDIBDriveFromNavigationBar(string driveName, int channel, int node, bool isBluetoothDrive = true)
        {
            string serialNumber = GetSerialNumberFromDrive(driveName, channel, node);

            if (string.IsNullOrEmpty(serialNumber))
            {
                return;
            }

            SearchDrive(serialNumber);
        }

        private void ConnectBluetoothDIPDriveFromNavigationBar(string driveName, int channel, int node, bool isBluetoothDrive = true)
        {
            if (_internetConnectionValidator.IsConnected())
            {
                // The Bluetooth variant goes through ActivateWindowBluetoothDrive and passes true
                // for the Bluetooth flag. It still needs an internet connection.
                this.WindowActivator.ActivateWindowBluetoothDrive<RegisterDriveViewProvider>(driveName, channel, node, DrivesInstalledBaseModuleKeys.DIPBrowserTitle, true, null, null);
                return;
            }

            ShowNoInternetConnectionMessage();
        }
        #endregion
        #region search service report async

        private async void CreateServiceReportFromNavigationBar(string driveName, int channel, int node)
        {
            ViewModelUpdater updater = null;

            // check, whether the window is already open to activate it again without restarting the online query
            if (this.WindowActivator.IsExist<ServiceReportingViewModel>(driveName, channel, node) == false)
            {
                updater = await this.GetUpdater();
                if (updater == null)
                {
                    return;
                }
            }

            this.WindowActivator.ActivateWindow<ServiceReportingViewModel>(driveName, channel, node, DrivesInstalledBaseModuleKeys.WindowTitle_ServiceReport, updater, null);
        }

        private async void CreateBluetoothServiceReportFromNavigationBar(string driveName, int channel, int node, bool isBluetoothDrive = true)
        {
            ViewModelUpdater updater = null;

            // check, whether the window is already open to activate it again without restarting the online query
            if (this.WindowActivator.IsExist<ServiceReportingViewModel>(driveName, channel, node) == false)
            {
                updater = await this.GetUpdater();
                if (updater == null)
                {
                    return;
                }
            }

            // isBluetoothDrive is passed to the activator, so callers may override the default of
            // true.
            this.WindowActivator.ActivateWindowBluetoothDrive<ServiceReportingViewModel>(driveName, channel, node, DrivesInstalledBaseModuleKeys.WindowTitle_ServiceReport, isBluetoothDrive, updater, null);
        }
        #endregion

        #endregion
    }
}
