/*
 * Adds drive-service actions (service reporting, drive registration, drive search and a Bluetooth
 * disconnect) to the menubar and the drive navigation tree, and opens the matching windows through
 * WindowActivator. Initialize registers the menu entries, icons and navigation items, and each
 * BluetoothDeviceAddedEvent adds three of those actions again for the Bluetooth drive. The click
 * handlers first check internet access, look up a serial number or load configurations. Then they
 * pass WindowActivator a ViewModelUpdater delegate that fills the view model of a newly created
 * window. The search menu path shares the isSearchWindowOpen flag and a Closed subscription with
 * OnSearchWindowClosed, which gates the search command and can chain into SearchDrive.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Properties;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.Providers;
using Core.Modules.DrivesInstalledBase.ViewModels.ServiceReporting;
using Core.Modules.DrivesInstalledBase.ViewsModels;
using FluentResults;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase
{
    [Module(ModuleName = nameof(DrivesInstalledBaseModule))]
    [ModuleDependency("DriveNavigationModule")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("MenubarModule")]
    public partial class DrivesInstalledBaseModule : Lib.BaseClass.BaseModuleWithWindowActivator
    {
        /// <summary>
        /// Icons are registered under the same resource name that is then given to
        /// AddDriveNavigationItem. The action fields are passed by ref so the helper can assign
        /// them, and OnBluetoothConnection and OnLanguageChanging reuse those same fields later.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The subscription is what makes OnBluetoothConnection run, so the Bluetooth
            // navigation entries appear only after a device-added event has been published.
            eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(OnBluetoothConnection);

            Menubar.Add(ModuleName, nameof(Resources.RegisterDriveServiceMenu), registerDriveCommand, category: Lib.Interface.MenubarCategory.Service, key: nameof(ViewModels.ApplicationMainViewModel.RegisterDriveServiceMenuKey));
            Menubar.Add(ModuleName, nameof(Resources.SearchDriveServiceMenu), searchDriveCommand, category: Lib.Interface.MenubarCategory.Service, key: nameof(ViewModels.ApplicationMainViewModel.SearchDriveServiceMenuKey));
            Menubar.Add(ModuleName, nameof(Resources.ServiceReportingDriveServiceMenu), serviceReportCommand, category: Lib.Interface.MenubarCategory.Service, key: nameof(ViewModels.ApplicationMainViewModel.ServiceReportingDriveServiceMenuKey));

            IconService.RegisterIcon(nameof(Resources.ServiceReportingDriveService), typeof(Icons.CreateServiceReportIcon));
            AddDriveNavigationItem(nameof(Resources.ServiceReportingDriveService), ref serviceReportingAction, ServiceReportOnClick);

            IconService.RegisterIcon(nameof(Resources.RegisterDriveService), typeof(Icons.RegisterDriveIcon));
            AddDriveNavigationItem(nameof(Resources.RegisterDriveService), ref registerDriveAction, RegisterDialogServiceOnClick);

            IconService.RegisterIcon(nameof(Resources.SearchDriveService), typeof(Icons.SearchDriveServiceIcon));
            // The RefreshData entry uses the disconnect icon and is bound to
            // DisconnectDriveOnClick. It is added only here: OnBluetoothConnection does not add it
            // and OnLanguageChanging does not rename it.
            IconService.RegisterIcon(nameof(Resources.RefreshData), typeof(Icons.DisconnectIcon));
            AddDriveNavigationItem(nameof(Resources.SearchDriveService), ref searchDriveAction, SearchDialogServiceOnClick);
            AddDriveNavigationItem(nameof(Resources.RefreshData), ref refreshAction, DisconnectDriveOnClick);
        }

        /// <summary>
        /// The event arguments are not read, and each event registers the same three actions again.
        /// Each method group binds to whichever overload matches the delegate type that
        /// AddDriveNavigationItemBluetoothDrive expects.
        /// </summary>
        private void OnBluetoothConnection(DriveNotificationEventArgs eventArgs)
        {
            AddDriveNavigationItemBluetoothDrive(nameof(Resources.ServiceReportingDriveService), ref serviceReportingAction, ServiceReportOnClick);
            AddDriveNavigationItemBluetoothDrive(nameof(Resources.RegisterDriveService), ref registerDriveAction, RegisterDialogServiceOnClick);
            AddDriveNavigationItemBluetoothDrive(nameof(Resources.SearchDriveService), ref searchDriveAction, SearchDialogServiceOnClick);
        }

        /// <summary>
        /// The base shutdown runs before this module releases its own providers through Dispose.
        /// </summary>
        public override void ShutDown()
        {
            base.ShutDown();
            Dispose();
        }

        /// <summary>
        /// The disposed flag makes a second call skip the release block, but base.Dispose still
        /// runs on every call. The Closed handler is detached before the search provider is
        /// disposed and nulled, because OnSearchWindowClosed reads SearchWindowProvider and would
        /// hit a null reference if it fired afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    settings = null;
                    Logger = null;
                    DibDriveProvider = null;

                    if (disposableResource != null)
                    {
                        disposableResource.Dispose();
                        disposableResource = null;
                    }
                    cachedState = null;
                    isSearchWindowOpen = false;

                    if (MessageBoxProvider != null)
                    {
                        MessageBoxProvider.Dispose();
                        MessageBoxProvider = null;
                    }
                    if (DibRestConnector != null)
                    {
                        DibRestConnector.Dispose();
                        DibRestConnector = null;
                    }
                    if (ConfigurationProvider != null)
                    {
                        ConfigurationProvider.Dispose();
                        ConfigurationProvider = null;
                    }
                    if (SearchWindowProvider != null)
                    {
                        SearchWindowProvider.Closed -= OnSearchWindowClosed;
                        SearchWindowProvider.Dispose();
                        SearchWindowProvider = null;
                    }

                    DriveService = null;
                    Menubar = null;
                    registerDriveCommand = null;
                    searchDriveCommand = null;

                    if (systemWindowProviders != null)
                    {
                        systemWindowProviders.Clear();
                        systemWindowProviders = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Renames the three drive-action navigation items through their stored action fields
        /// before the base class handles the change.
        /// </summary>
        protected override void OnLanguageChanging(object sender, Lib.Events.LanguageChangedEventArgs e)
        {
            UpdateDriveNavigationItemName(nameof(Resources.ServiceReportingDriveService), ref serviceReportingAction);
            UpdateDriveNavigationItemName(nameof(Resources.RegisterDriveService), ref registerDriveAction);
            UpdateDriveNavigationItemName(nameof(Resources.SearchDriveService), ref searchDriveAction);
            base.OnLanguageChanging(sender, e);
        }

        /// <summary>
        /// Disables the search command while the search window is open. SearchDriveMenuOnClick sets
        /// the flag and OnSearchWindowClosed clears it, and both raise CanExecuteChanged so the UI
        /// queries this method again.
        /// </summary>
        private bool SearchDriveCanExecute(object parameter)
        {
            return !isSearchWindowOpen;
        }

        /// <summary>
        /// Keeps the command enabled regardless of its parameter.
        /// </summary>
        private bool MenuCanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Returns null after telling the user why, and every caller treats null as a signal to
        /// abort without opening a window. The setting decides whether GetConfigurations is asked
        /// to always download the template.
        /// </summary>
        private async Task<ViewModelUpdater> ReportServiceUpdater()
        {
            try
            {
                var configurations = await ConfigurationProvider.GetConfigurations(settings.AlwaysDownloadTemplateFromDibService);

                if (configurations.IsFailed)
                {
                    var caption = LocalizationProvider.GetTranslation(nameof(Resources.ConnectionError));
                    // Uses the first error message from the failed result. If the result carries
                    // no error message, it falls back to the Module resource text formatted with
                    // the module name.
                    var errorMessage = configurations.Errors?.FirstOrDefault()?.Message
                        ?? string.Format(CultureInfo.InvariantCulture, LocalizationProvider.GetTranslation(nameof(Resources.Module)), nameof(DrivesInstalledBase));

                    MessageBoxProvider.Show(errorMessage, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }

                // The delegate captures the loaded configurations and initializes the view model
                // only when WindowActivator hands it a ServiceReportingViewModel. For any other
                // view model it returns false and leaves translationKey unchanged.
                return (IViewModel viewModel, ref string translationKey) =>
                {
                    if (!(viewModel is ServiceReportingViewModel serviceReportingViewModel)) return false;
                    serviceReportingViewModel.Initialize(configurations.Value);
                    return true;
                };
            }
            catch (Exception exception)
            {
                // An unexpected exception shows a generic message without an icon, and the full
                // exception text goes only to the log.
                var caption = LocalizationProvider.GetTranslation(nameof(Resources.OperationFailed));
                var message = string.Format(LocalizationProvider.GetTranslation(nameof(Resources.Module)), nameof(DrivesInstalledBase));
                MessageBoxProvider.Show(message, caption, MessageBoxButton.OK);

                Logger.Error(exception.ToString());
                return null;
            }
        }

        /// <summary>
        /// An attached Bluetooth drive is used only when RefreshDriveLimitStatus returns true.
        /// RefreshDriveLimitStatus is evaluated first, so it runs on every call, and when it
        /// returns false the drive is looked up by channel and node even if a Bluetooth drive is
        /// attached.
        /// </summary>
        private string GetSerialNumber(string driveName, int channel, int node)
        {
            IUiDrive drive;
            var caption = LocalizationProvider.GetTranslation(nameof(Resources.OperationFailed));

            if (DriveService.RefreshDriveLimitStatus() && DriveService.AttachedBluetoothDrive != null)
                drive = DriveService.AttachedBluetoothDrive;
            else
                drive = DriveService.GetDrive(channel, node);

            // A missing drive or serial number is shown to the user and reported back as an empty
            // string, which callers test with IsNullOrEmpty.
            if (drive == null)
            {
                var message = string.Format(LocalizationProvider.GetTranslation(nameof(Resources.DriveNotFound)), driveName);
                MessageBoxProvider.Show(message, caption, MessageBoxButton.OK);
                return string.Empty;
            }

            // The null-conditional check covers both a null device-info result and a null or empty
            // ValueString.
            var serialNumber = (DevInfo)drive.GetDeviceInfo(Lib.BaseClass.DevInfoCode.SerialNumber);
            if (string.IsNullOrEmpty(serialNumber?.ValueString))
            {
                var message = string.Format(LocalizationProvider.GetTranslation(nameof(Resources.SerialNumberNotFound)), driveName);
                MessageBoxProvider.Show(message, caption, MessageBoxButton.OK);
                return string.Empty;
            }
            return serialNumber.ValueString;
        }

        /// <summary>
        /// Closes Bluetooth communication as a whole; the drive name, channel and node are not
        /// used.
        /// </summary>
        private void DisconnectDriveOnClick(string driveName, int channel, int node)
        {
            DriveService.CloseBluetoothCommunication();
        }

        /// <summary>
        /// Without internet access, a modal error is shown and no window opens. Otherwise the
        /// register window is keyed by the first argument together with channel and node.
        /// </summary>
        private void RegisterDialogServiceOnClick(string serialNumber, int channel, int node)
        {
            if (InternetConnectionValidator.IsConnected() == false)
            {
                var caption = LocalizationProvider.GetTranslation(nameof(Resources.ConnectionError));
                var message = string.Format(LocalizationProvider.GetTranslation(nameof(Resources.NotConnectedToTheInternetTitle)), nameof(DrivesInstalledBase));
                MessageBoxProvider.ShowDialog(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            WindowActivator.ActivateWindow<RegisterDriveViewProvider>(serialNumber, channel, node, nameof(Resources.RegisterDriveTitle), null, null);
        }

        /// <summary>
        /// The isBluetoothDrive parameter is not read, and true is always passed to
        /// ActivateWindowBluetoothDrive.
        /// </summary>
        private void RegisterDialogServiceOnClick(string serialNumber, int channel, int node, bool isBluetoothDrive = true)
        {
            if (InternetConnectionValidator.IsConnected() == false)
            {
                var caption = LocalizationProvider.GetTranslation(nameof(Resources.ConnectionError));
                var message = string.Format(LocalizationProvider.GetTranslation(nameof(Resources.NotConnectedToTheInternetTitle)), nameof(DrivesInstalledBase));
                MessageBoxProvider.ShowDialog(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            WindowActivator.ActivateWindowBluetoothDrive<RegisterDriveViewProvider>(serialNumber, channel, node, nameof(Resources.RegisterDriveTitle), true, null, null);
        }

        /// <summary>
        /// Stops quietly after GetSerialNumber has already shown its message for an empty result.
        /// </summary>
        private void SearchDialogServiceOnClick(string driveName, int channel, int node)
        {
            var serialNumber = GetSerialNumber(driveName, channel, node);
            if (string.IsNullOrEmpty(serialNumber)) return;
            SearchDrive(serialNumber);
        }

        /// <summary>
        /// Does the same as the three-parameter overload; isBluetoothDrive is not read.
        /// </summary>
        private void SearchDialogServiceOnClick(string driveName, int channel, int node, bool isBluetoothDrive = true)
        {
            var serialNumber = GetSerialNumber(driveName, channel, node);
            if (string.IsNullOrEmpty(serialNumber)) return;
            SearchDrive(serialNumber);
        }

        /// <summary>
        /// A search window that already exists for this serial number is only brought forward with
        /// a null updater, so its data is not reloaded. Failed browser or authentication checks and
        /// a null or empty drive structure all return without a message.
        /// </summary>
        private async void SearchDrive(string serialNumber)
        {
            var title = LocalizationProvider.GetTranslation(nameof(Resources.SearchDriveTitle)) ?? string.Empty;
            ViewModelUpdater viewModelUpdater = null;

            if (WindowActivator.IsExist<SearchDriveViewModel>(serialNumber))
            {
                WindowActivator.ActivateWindow<SearchDriveViewModel>(serialNumber, title, false, viewModelUpdater, null);
                return;
            }

            if (DibRestConnector.IsBrowserAcceptable() == false) return;
            if (DibRestConnector.InitializeAuthenticationCode() == false) return;

            var drive = await DibDriveProvider.GetDriveStructureAsync(serialNumber);

            if (Models.DIBDriveStructure.IsNullOrEmpty(drive)) return;

            // Canceled is a sentinel instance, so it is matched by reference, and that case is the
            // only failure here that shows a message.
            if (ReferenceEquals(drive, Models.DIBDriveStructure.Canceled))
            {
                var caption = LocalizationProvider.GetTranslation(nameof(Resources.OperationFailed));
                var message = string.Format(LocalizationProvider.GetTranslation(nameof(Resources.SerialNumberDib)), serialNumber);
                MessageBoxProvider.Show(message, caption, MessageBoxButton.OK);
                return;
            }

            // The updater replaces translationKey with the translated title plus the serial
            // number, for example serial 123 gives "<title> - 123". It then loads the fetched
            // structure into the view model.
            viewModelUpdater = (IViewModel viewModel, ref string translationKey) =>
            {
                if (!(viewModel is SearchDriveViewModel searchDriveViewModel)) return false;
                translationKey = LocalizationProvider.GetTranslation(nameof(Resources.SearchDriveTitle)) + " - " + serialNumber;
                searchDriveViewModel.InitializeData(drive);
                return true;
            };

            WindowActivator.ActivateWindow<SearchDriveViewModel>(serialNumber, title, false, viewModelUpdater, null);
        }

        /// <summary>
        /// When the dialog result is true, a search starts for the serial number entered in the
        /// window. The finally block removes the handler so each Show is paired with exactly one
        /// subscription, clears the flag and re-enables the command. Because SearchDrive is async
        /// void, the finally block runs once SearchDrive reaches its first await or returns.
        /// </summary>
        private void OnSearchWindowClosed(object sender, EventArgs e)
        {
            try
            {
                isSearchWindowOpen = false;
                if (SearchWindowProvider.DialogResult)
                {
                    SearchDrive(SearchWindowProvider.SerialNumber);
                }
            }
            finally
            {
                SearchWindowProvider.Closed -= OnSearchWindowClosed;
                isSearchWindowOpen = false;
                searchDriveCommand?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Configurations are loaded only when no report window exists for this drive. An existing
        /// window receives a null updater and is activated without being reinitialized.
        /// </summary>
        private async void ServiceReportOnClick(string driveName, int channel, int node)
        {
            ViewModelUpdater viewModelUpdater = null;

            if (WindowActivator.IsExist<ServiceReportingViewModel>(driveName, channel, node) == false)
            {
                viewModelUpdater = await ReportServiceUpdater();
                if (viewModelUpdater == null) return;
            }
            WindowActivator.ActivateWindow<ServiceReportingViewModel>(driveName, channel, node, nameof(Resources.ServiceReportingTitle), viewModelUpdater, null);
        }

        /// <summary>
        /// Unlike the register overload, this overload passes isBluetoothDrive through to the
        /// activator.
        /// </summary>
        private async void ServiceReportOnClick(string driveName, int channel, int node, bool isBluetoothDrive = true)
        {
            ViewModelUpdater viewModelUpdater = null;

            if (WindowActivator.IsExist<ServiceReportingViewModel>(driveName, channel, node) == false)
            {
                viewModelUpdater = await ReportServiceUpdater();
                if (viewModelUpdater == null) return;
            }
            WindowActivator.ActivateWindowBluetoothDrive<ServiceReportingViewModel>(driveName, channel, node, nameof(Resources.ServiceReportingTitle), isBluetoothDrive, viewModelUpdater, null);
        }

        /// <summary>
        /// Always loads configurations and keys each window by a pre-incremented counter, so the
        /// first click opens window "1" and the second opens window "2", a separate report each
        /// time.
        /// </summary>
        private async void ServiceReportMenuOnClick(object parameter)
        {
            var viewModelUpdater = await ReportServiceUpdater();
            if (viewModelUpdater == null) return;

            WindowActivator.ActivateWindow<ServiceReportingViewModel>((++ServicereportCounter).ToString(), nameof(Resources.ServiceReportingTitle), true, viewModelUpdater, null);
        }

        /// <summary>
        /// Applies the same internet check as the navigation path, then opens a new register window
        /// keyed by the pre-incremented instanceCount.
        /// </summary>
        private void RegisterDriveMenuOnClick(object parameter)
        {
            if (InternetConnectionValidator.IsConnected() == false)
            {
                var caption = LocalizationProvider.GetTranslation(nameof(Resources.ConnectionError));
                var message = string.Format(LocalizationProvider.GetTranslation(nameof(Resources.NotConnectedToTheInternetTitle)), nameof(DrivesInstalledBase));
                MessageBoxProvider.ShowDialog(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            WindowActivator.ActivateWindow<RegisterDriveViewProvider>((++instanceCount).ToString(), nameof(Resources.RegisterDriveTitle), true, null, null);
        }

        /// <summary>
        /// The form data is published before the open check, so it is sent even when the search
        /// window is already open. The flag and the Closed subscription are set before Show so the
        /// close handler can reset them, and the RaiseCanExecuteChanged call lets
        /// SearchDriveCanExecute disable the command.
        /// </summary>
        private void SearchDriveMenuOnClick(object parameter)
        {
            FormDataPublisher.PublishFormData("SearchDrive", null);

            if (isSearchWindowOpen) return;

            isSearchWindowOpen = true;
            SearchWindowProvider.Closed += OnSearchWindowClosed;
            SearchWindowProvider.Show();
            searchDriveCommand?.RaiseCanExecuteChanged();
        }
    }
}
