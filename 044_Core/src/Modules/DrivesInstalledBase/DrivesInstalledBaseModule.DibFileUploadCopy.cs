/*
 * Registers the register-drive menubar command, its icon and a drive navigation entry. It also
 * holds the handlers that open a serial-number dialog, look up a drive structure by serial number,
 * load wizard templates for service reporting and open registration windows. Drive-specific
 * handlers take a drive name, channel and node, and each handler ends by asking the window
 * activator to show a keyed window. The _isSerialNumberWindowOpen flag is shared by the dialog
 * opener, its Closed handler and CanExecuteUpload so that a second dialog is not shown while one
 * is open. Templates come from the DIB service or from an offline copy.
 */
using Core.CustomWizard;
using Core.CustomWizard.Models;
using Core.Icons;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.Providers;
using Core.Modules.DrivesInstalledBase.ViewModels.ServiceReporting;
using Core.Modules.DrivesInstalledBase.ViewsModels;
using Core.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase
{
    /// <summary>
    /// Module for managing Drives Installed Base (DIB) functionality.
    /// </summary>
    [Module(ModuleName = "DrivesInstalledBaseModule")]
    [ModuleDependency("MenubarModule")]  // Ensures the module is loaded after MenubarModule
    [ModuleDependency("WindowManagerModule")]  // Ensures the module is loaded after WindowManagerModule
    [ModuleDependency("DriveNavigationModule")]
    public partial class DrivesInstalledBaseModule : BaseModuleWithWindowActivator
    {
        #region initialization
        /// <summary>
        /// Initializes the module. This method sets up the commands and registers the necessary icons.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // The menu entry is added under the Service category and bound to the
            // _registerDriveCommand field as it stands when Initialize runs.
            _menubarCommands.Add(ModuleName, "RegisterDriveMenuItem", _registerDriveCommand, null, MenubarCategory.Service, null, "menubar_category_diagnostics");

            IconService.RegisterIcon("RegisterDrive", typeof(RegisterDriveIcon));    //Registering a custom icon for the RegisterDrive command

            // The navigation item field is passed by ref so the helper can store the created item,
            // which OnLanguageChanging later renames through the same field. Selecting the item
            // calls RegisterDriveWithNodeCommandTriggered with the chosen drive's name, channel
            // and node.
            AddDriveNavigationItem("RegisterDrive", ref _registerDriveNavigationItem, RegisterDriveWithNodeCommandTriggered);
        }

        /// <summary>
        /// Cleans up the module's resources.
        /// </summary>
        public override void ShutDown()
        {
            base.ShutDown();    //Call base class shut down
            // Disposal follows the base shutdown, so the shutdown logic still sees the fields
            // before they are cleared below.
            base.Dispose();     //Dispose the module
        }
        #endregion

        #region dispose pattern
        /// <summary>
        /// The _disposed guard makes repeated calls leave this class's fields alone, while
        /// base.Dispose(disposing) is still reached on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Fields are released only when disposing is true; on the other path only the flag
                // is set.
                if (disposing)
                {
                    _settings = null;
                    _customLogger = null;
                    _driveStructureService = null;
                    if (_customWizard != null)
                    {
                        _customWizard.Dispose();
                        _customWizard = null;
                    }
                    _progressService = null;
                    // The flag is reset so that a dialog state cannot outlive the module.
                    _isSerialNumberWindowOpen = false;
                    if (_messageWindowProvider != null)
                    {
                        _messageWindowProvider.Dispose();
                        _messageWindowProvider = null;
                    }
                    if (_dibRestConnector != null)
                    {
                        _dibRestConnector.Dispose();
                        _dibRestConnector = null;
                    }
                    if (_serialNumberWindowProvider != null)
                    {
                        // The Closed handler is detached before the provider is disposed, so
                        // OnSerialNumberWindowClosed cannot run against a module whose fields are
                        // already null.
                        _serialNumberWindowProvider.Closed -= OnSerialNumberWindowClosed;
                        _serialNumberWindowProvider.Dispose();
                        _serialNumberWindowProvider = null;
                    }
                    _driveService = null;
                    _menubarCommands = null;
                    _registerDriveCommand = null;
                    _readSerialNumberCommand = null;
                    if (_openWindows != null)
                    {
                        _openWindows.Clear();
                        _openWindows = null;
                    }
                }
                _disposed = true;
            }

            // Call to the base class Dispose method:
            base.Dispose(disposing);
        }
        #endregion

        #region EventHandling
        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // Cached names of three navigation items are refreshed for the new language before the
            // base class handles the change.
            UpdateDriveNavigationItemName("PROFIBUS", ref _profibusNavigationItem);
            UpdateDriveNavigationItemName("RegisterDrive", ref _registerDriveNavigationItem);
            UpdateDriveNavigationItemName("Core-Communication-Button", ref _communicationNavigationItem);
            base.OnLanguageChanging(sender, e);
        }

        #endregion

        #region public commands
        #region ReadSerialNumberCommand
        #region public methods        
        /// <summary>
        /// Returns false while the serial-number dialog is open. The open and close paths raise
        /// CanExecuteChanged on _readSerialNumberCommand so that a command using this predicate
        /// re-evaluates.
        /// </summary>
        private bool CanExecuteUpload(object arg)
        {
            return !_isSerialNumberWindowOpen;
        }

        private bool CanSearchDriveExecute(object arg)
        {
            return true;
        }

        /// <summary>
        /// Returns an updater that hands the loaded templates to a ServiceReportingViewModel, or
        /// null after showing an error when loading fails or is canceled. Both callers treat null
        /// as "open no window".
        /// </summary>
        private async Task<ViewModelUpdater> LoadViewModelFromDIBFileAsync()
        {
            try
            {
                // Stream.Null means nothing was downloaded, and the branch below uses it to choose
                // between the offline template and the fresh download.
                Stream templateStream = Stream.Null;
                // A download is attempted only when the setting forces it or no offline template
                // exists, and only if the browser check and then authentication succeed. The &&
                // chain stops at the first false. Example: with the setting off and an offline
                // template present, the service is never contacted.
                if ((_settings.AlwaysDownloadTemplateFromDibService || !_offlineTemplatesProvider.ChecksExistTemplate())
                    && _dibRestConnector.IsBrowserAcceptable() && _dibRestConnector.InitializeAuthenticationCode())
                {
                    try
                    {
                        templateStream = await _progressService.ProgressWithCancellation<Stream>(token => _dibRestConnector.ReadTemplateFileAsync(token),
                                string.Format((string)LocalizationProvider.GetTranslation("Operation_LoadingTemplateFromServer"), "DIB"),
                                (string)LocalizationProvider.GetTranslation("Text_Cancel"), false, false, false);
                    }
                    catch (TaskCanceledException)
                    {
                        // Canceling the download ends the whole load here instead of falling back
                        // to the offline template.
                        string caption = (string)LocalizationProvider.GetTranslation("Text_Error_Caption");
                        string message = (string)LocalizationProvider.GetTranslation("Error_OperationCanceled");
                        _messageWindowProvider.Show(message, caption, MessageBoxButton.OK);
                        return null;
                    }
                }

                // Without a download the cached template is used. Otherwise the downloaded stream
                // is stored as the new offline copy before it is parsed.
                if (templateStream == Stream.Null)
                {
                    templateStream = _offlineTemplatesProvider.LoadExistingTemplate();
                }
                else
                {
                    _offlineTemplatesProvider.SaveTemplate(templateStream);
                }

                // Parses the zip into wizard configurations while the same progress and cancel UI
                // is shown.
                List<WizardConfiguration> templates = await _progressService.ProgressWithCancellation<List<WizardConfiguration>>((token) =>
                                {
                                    return _customWizard.LoadFromZip(templateStream);
                                },
                                string.Format((string)LocalizationProvider.GetTranslation("Operation_LoadingTemplateFromServer"), "DIB"),
                                (string)LocalizationProvider.GetTranslation("Text_Cancel"), false, false, false);

                // A null or empty list counts as failure, so a service-reporting window is never
                // opened without templates.
                if (templates == null || templates.Count == 0)
                {
                    string caption = (string)LocalizationProvider.GetTranslation("Text_Caption_Error");
                    string message = string.Format((string)LocalizationProvider.GetTranslation("Error_CouldNotLoadAnyTemplate"), "DIB");
                    _messageWindowProvider.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return null;
                }

                // The updater matches only a ServiceReportingViewModel. For any other view model
                // it returns false and leaves translationKey unchanged.
                return new ViewModelUpdater((IViewModel viewModel, ref string translationKey) =>
                {
                    if (viewModel is ServiceReportingViewModel serviceReportingViewModel)
                    {
                        serviceReportingViewModel.Initialize(templates);
                        return true;
                    }

                    return false;
                });
            }
            catch (TaskCanceledException)
            {
                // Cancellation of the parsing step shows the same canceled message as cancellation
                // of the download.
                string caption = (string)LocalizationProvider.GetTranslation("Text_Error_Caption");
                string message = (string)LocalizationProvider.GetTranslation("Error_OperationCanceled");
                _messageWindowProvider.Show(message, caption, MessageBoxButton.OK);
                return null;
            }
            catch (Exception ex)
            {
                // Any other failure is reported as "could not load templates", and the full
                // exception text is logged.
                string caption = (string)LocalizationProvider.GetTranslation("Text_Error_Caption");
                string message = string.Format((string)LocalizationProvider.GetTranslation("Error_CouldNotLoadAnyTemplate"), "DIB");
                _messageWindowProvider.Show(message, caption, MessageBoxButton.OK);
                _customLogger.Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Only a positive DialogResult starts a search. The finally block always detaches the
        /// handler, clears the flag and refreshes the command state, so a search that throws while
        /// starting cannot leave the dialog marked open or the handler attached twice on the next
        /// show.
        /// </summary>
        private void OnSerialNumberWindowClosed(object sender, EventArgs e)
        {
            try
            {
                _isSerialNumberWindowOpen = false;
                if (_serialNumberWindowProvider.DialogResult)
                {
                    // SearchDriveAndLoadViewModelAsync is async void, so this call returns at its
                    // first await and any later exception is not caught here.
                    SearchDriveAndLoadViewModelAsync(_serialNumberWindowProvider.SerialNumber);
                }
            }
            finally
            {
                _serialNumberWindowProvider.Closed -= OnSerialNumberWindowClosed;
                _isSerialNumberWindowOpen = false;

                _readSerialNumberCommand?.RaiseCanExecuteChanged();
            }
        }
        #endregion
        #region private methods

        /// <summary>
        /// Opens the window in which the serial number of the drive to search for is entered.
        /// </summary>
        /// <param name="parameter">The command parameter (not used).</param>
        private void ShowSerialNumberWindow(object parameter)
        {
            // Telemetry is published on every invocation, including when the dialog is already
            // open and the method returns early.
            _telemetryService.PublishFormData("dib_read_serialnumer_form", null);
            if (_isSerialNumberWindowOpen)
            {
                return;
            }

            _isSerialNumberWindowOpen = true;
            // The handler is attached for each show and removed in OnSerialNumberWindowClosed,
            // which keeps one subscription per open dialog.
            _serialNumberWindowProvider.Closed += OnSerialNumberWindowClosed;
            _serialNumberWindowProvider.Show();

            _readSerialNumberCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns the drive's serial number. When the drive at channel/node is missing or reports
        /// no serial number, it shows an error and returns an empty string, which callers test for
        /// to stop.
        /// </summary>
        private string GetSerialNumber(string driveName, int channel, int node)
        {
            string caption = (string)LocalizationProvider.GetTranslation("Text_Error_Caption");
            var drive = _driveService.GetDrive(channel, node);
            if (drive == null)
            {
                string message = string.Format((string)LocalizationProvider.GetTranslation("Error_DriveNotFound"), driveName);
                _messageWindowProvider.Show(message, caption, MessageBoxButton.OK);
                return string.Empty;
            }

            var devInfo = drive.GetDeviceInfo(DevInfoCode.SerialNumber);
            // The null-conditional sends a missing device-info entry down the same "not available"
            // path as an empty value.
            if (string.IsNullOrEmpty(devInfo?.ValueString))
            {
                string message = string.Format((string)LocalizationProvider.GetTranslation("Error_SerialNumberNotAvailable"), driveName);
                _messageWindowProvider.Show(message, caption, MessageBoxButton.OK);
                return string.Empty;
            }

            return devInfo.ValueString;
        }

        private void SearchDriveWithNodeCommandTriggered(string driveName, int channel, int node)
        {
            // This path skips the dialog and searches with the serial number read from the
            // selected drive.
            string serialNumber = GetSerialNumber(driveName, channel, node);
            if (string.IsNullOrEmpty(serialNumber))
            {
                return;
            }

            SearchDriveAndLoadViewModelAsync(serialNumber);
        }

        /// <summary>
        /// Opens a search window keyed by serial number. If a window with that key already exists,
        /// no service call is made and the activator gets a null updater. Otherwise the drive
        /// structure is fetched and wrapped in an updater.
        /// </summary>
        private async void SearchDriveAndLoadViewModelAsync(string serialNumber)
        {
            string title = (string)LocalizationProvider.GetTranslation("Text_TheDriveWithSerialNumber") ?? "";
            ViewModelUpdater viewModelUpdater = null;

            if (!((IWindowActivator)WindowActivator).IsExist<SearchDriveViewModel>(serialNumber))
            {
                // A failed browser or authentication check returns without opening a window.
                if (!_dibRestConnector.IsBrowserAcceptable() || !_dibRestConnector.InitializeAuthenticationCode())
                {
                    return;
                }

                DIBDriveStructure dibDrive = await _driveStructureService.GetDriveStructureAsync(serialNumber);

                // An empty lookup result returns silently, while a cancellation below is reported
                // to the user.
                if (DIBDriveStructure.IsNullOrEmpty(dibDrive))
                {
                    return;
                }

                if (dibDrive == DIBDriveStructure.Canceled)
                {
                    string caption = (string)LocalizationProvider.GetTranslation("Text_Error_Caption");
                    string message = string.Format((string)LocalizationProvider.GetTranslation("Error_OperationCanceled"), serialNumber);
                    _messageWindowProvider.Show(message, caption, MessageBoxButton.OK);
                    return;
                }

                // Validation:
                viewModelUpdater = (IViewModel viewModel, ref string translationKey) =>
                {
                    if (viewModel is SearchDriveViewModel validatingViewModel)
                    {
                        // The key is replaced with the already translated prefix, a space and the
                        // serial number. For example, serial 12345 gives the prefix text followed
                        // by " 12345".
                        translationKey = (string)LocalizationProvider.GetTranslation("Text_TheDriveWithSerialNumber") + " " + serialNumber;
                        validatingViewModel.InitializeData(dibDrive);
                        return true;
                    }
                    return false;
                };
            }

            ((IWindowActivator)WindowActivator).ActivateWindow<SearchDriveViewModel>(serialNumber, title, false, viewModelUpdater);
        }

        #endregion
        #endregion

        #region RegisterDriveCommand
        #region private methods
        private void RegisterDriveWithNodeCommandTriggered(string driveName, int channel, int node)
        {
            // When online, this opens a registration window keyed by drive name, channel and node.
            // Otherwise it shows a modal no-connection error and opens nothing.
            if (_internetConnectionValidator.IsConnected())
            {
                ((IWindowActivator)WindowActivator).ActivateWindow<RegisterDriveViewProvider>(driveName, channel, node, "RegisterDriveView", null);
                return;
            }

            string caption = (string)LocalizationProvider.GetTranslation("Text_Caption_Error");
            string message = string.Format((string)LocalizationProvider.GetTranslation("Error_NoInternetConnection"), "DIB");
            _messageWindowProvider.ShowDialog(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void RegisterDriveCommandTriggered(object parameter)
        {
            // The index is pre-incremented before it is used as the key, so the first window gets
            // key "1", the next "2", and each menubar click opens a separate window.
            if (_internetConnectionValidator.IsConnected())
            {
                ((IWindowActivator)WindowActivator).ActivateWindow<RegisterDriveViewProvider>((++_registerDriveWindowIndex).ToString(), "RegisterDriveView", true, null);
                return;
            }

            string caption = (string)LocalizationProvider.GetTranslation("Text_Caption_Error");
            string message = string.Format((string)LocalizationProvider.GetTranslation("Error_NoInternetConnection"), "DIB");
            _messageWindowProvider.ShowDialog(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// An existing service-reporting window for this drive is reused without loading templates.
        /// Otherwise templates are loaded first, and the method gives up if that returns null.
        /// </summary>
        private async void RegisterDriveWithNodeAsync(string driveName, int channel, int node)
        {
            ViewModelUpdater viewModelUpdater = null;

            if (!((IWindowActivator)WindowActivator).IsExist<ServiceReportingViewModel>(driveName, channel, node))
            {
                viewModelUpdater = await LoadViewModelFromDIBFileAsync();
                if (viewModelUpdater == null)
                {
                    return;
                }
            }

            ((IWindowActivator)WindowActivator).ActivateWindow<ServiceReportingViewModel>(driveName, channel, node, string.Empty, viewModelUpdater);
        }
        #endregion

        #endregion
        #endregion

        #region private methods
        private async void OpenServiceReportingWindowAsync(object parameter)
        {
            // Templates are loaded anew on each call, and _serviceReportingWindowIndex advances
            // only after a successful load, so a failed load consumes no key.
            ViewModelUpdater viewModelUpdater = await LoadViewModelFromDIBFileAsync();

            if (viewModelUpdater != null)
            {
                ((IWindowActivator)WindowActivator).ActivateWindow<ServiceReportingViewModel>((++_serviceReportingWindowIndex).ToString(), string.Empty, true, viewModelUpdater);
            }
        }
        #endregion
    }
}
