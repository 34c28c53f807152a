/*
 * Registers three toolbar commands and three drive navigation items, each leading to a window
 * opened through the window activator: drive registration, drive search by serial number, and
 * service report creation. Report templates are downloaded through a cancellable background task
 * when needed, or taken from an offline store. A downloaded stream is saved offline before wizard
 * configurations are loaded from it as a zip. Search takes its serial number either from a
 * connected drive's device info or from a reusable dialog, whose open flag disables the search
 * command while it is shown.
 */
namespace Core.Modules.DrivesInstalledBase
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Core.CustomWizard.Models;
    using Core.Icons;
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.Messages;
    using Core.Modules.DrivesInstalledBase.Interfaces;
    using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
    using Core.Modules.DrivesInstalledBase.Models;
    using Core.Modules.DrivesInstalledBase.Providers;
    using Core.Modules.DrivesInstalledBase.ViewModels.ServiceReporting;
    using Core.Modules.DrivesInstalledBase.ViewsModels;
    using Core.Properties;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Modularity;
    using Unity;

    /// <summary>
    /// Represents a module of drives installed base.
    /// </summary>
    [Module(ModuleName = "DrivesInstalledBaseModule")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("DriveNavigationModule")]
    public partial class DrivesInstalledBaseModule : BaseModuleWithWindowActivator
    {
        /// <summary>
        /// Formatted into the cancellation, no-templates and no-connection messages as the service
        /// name.
        /// </summary>
        private const string ServiceDisplayName = "Drives Installed Base";

        /// <summary>
        /// The menu entry key and the menu item id are passed separately to the menubar for each of
        /// the three toolbar items.
        /// </summary>
        private const string RegisterDriveMenuEntry = "MenuEntry_RegisterDrive";

        private const string RegisterDriveMenuItemId = "RegisterDrive";

        private const string SearchBySerialNumberMenuEntry = "MenuEntry_SearchDriveBySerialNumber";

        private const string SearchBySerialNumberMenuItemId = "SearchDriveBySerialNumber";

        private const string CreateServiceReportMenuEntry = "MenuEntry_CreateServiceReport";

        private const string CreateServiceReportMenuItemId = "CreateServiceReport";

        /// <summary>
        /// Message keys whose translations are formatted with the drive name when a drive or its
        /// serial number cannot be read.
        /// </summary>
        private const string DriveNotFoundMessageKey = "SearchDrive_DriveNotFound";

        private const string SerialNumberNotFoundMessageKey = "SearchDrive_SerialNumberNotFound";

        private const string SearchDriveTitleKey = "SearchDrive_Title";

        /// <summary>
        /// Joins the translated search title and the serial number to form the title of a search
        /// window.
        /// </summary>
        private const string TitleSeparator = " - ";

        #region Public Methods

        /// <summary>
        /// Initializes the module base.
        /// </summary>
        /// <remarks>
        /// This method will be called if the module base is initialized.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            base.Initialize();

            // menu items
            this.menubar.Add(this.ModuleName, RegisterDriveMenuEntry, this.registerDriveCommand, null, MenubarCategory.Toolbar, null, RegisterDriveMenuItemId);
            // Search uses a command with its own can-execute check, which depends on whether the
            // serial number dialog is open.
            this.menubar.Add(this.ModuleName, SearchBySerialNumberMenuEntry, this.searchBySerialNumberCommand, null, MenubarCategory.Toolbar, null, SearchBySerialNumberMenuItemId);
            this.menubar.Add(this.ModuleName, CreateServiceReportMenuEntry, this.createServiceReportCommand, null, MenubarCategory.Toolbar, null, CreateServiceReportMenuItemId);

            // icons and navigation items
            this.IconService.RegisterIcon(IconNames.CreateServiceReport, typeof(CreateServiceReportIcon));
            // Each icon is registered before the navigation item that refers to it by the same
            // IconNames key. The created item is stored through the ref field so
            // OnLanguageChanging can rename it later.
            this.AddDriveNavigationItem(IconNames.CreateServiceReport, ref this.createServiceReportNavigationMenuItem, this.NavigateToCreateServiceReportView);
            this.IconService.RegisterIcon(IconNames.RegisterDrive, typeof(RegisterDriveIcon));
            this.AddDriveNavigationItem(IconNames.RegisterDrive, ref this.registerNavigationMenuItem, this.NavigateToRegisterDriveView);
            this.IconService.RegisterIcon(IconNames.SearchDrive, typeof(SearchDriveServiceIcon));
            this.AddDriveNavigationItem(IconNames.SearchDrive, ref this.searchNavigationMenuItem, this.NavigateToSearchDriveView);
        }

        /// <summary>
        /// Shuts the module base down.
        /// </summary>
        /// <remarks>
        /// This method will be called when the application shuts down and releases the resources.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ShutDown()
        {
            base.ShutDown();

            // After base shutdown, the module's own collaborators are released through the
            // disposal logic below.
            this.Dispose();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Releases all unmanaged resources used by this instance and optionally releases all managed resources.
        /// </summary>
        /// <param name="disposing">
        /// A boolean value indicating whether this method is invoked on disposing.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated calls skip this class's cleanup, but base.Dispose is still
            // called every time.
            if (!this.disposedValue)
            {
                // Managed fields are released only on explicit disposal; on the other path only
                // the flag is set.
                if (disposing)
                {
                    this.settings = null;
                    this.customLogger = null;
                    this.driveStructureProvider = null;
                    this.wizardConfigurationLoader?.Dispose();
                    this.wizardConfigurationLoader = null;
                    this.backgroundTaskService = null;
                    // Cleared so the search command's can-execute check cannot stay blocked by a
                    // dialog that no longer exists.
                    this.isSerialNumberWindowOpen = false;

                    if (this.messageWindowProvider != null)
                    {
                        this.messageWindowProvider.Dispose();
                        this.messageWindowProvider = null;
                    }

                    if (this.dibRestConnector != null)
                    {
                        this.dibRestConnector.Dispose();
                        this.dibRestConnector = null;
                    }

                    if (this.serialNumberWindow != null)
                    {
                        // The Closed handler is detached before disposal so a late Closed event no
                        // longer reaches this module after its fields are nulled.
                        this.serialNumberWindow.Closed -= this.OnClosedSerialNumberWindow;
                        this.serialNumberWindow.Dispose();
                        this.serialNumberWindow = null;
                    }

                    this.driveService = null;
                    this.menubar = null;
                    this.registerDriveCommand = null;
                    this.searchBySerialNumberCommand = null;

                    // Clears the dictionary's entries before dropping the reference.
                    if (this.windowsDictionary != null)
                    {
                        this.windowsDictionary.Clear();
                        this.windowsDictionary = null;
                    }
                }

                // Set on both paths, so the cleanup above runs at most once.
                this.disposedValue = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles the language changing event.
        /// </summary>
        /// <param name="sender">
        /// The sender of this event.
        /// </param>
        /// <param name="e">
        /// The event parameter which holds additional data about the event.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // navigation items
            this.UpdateDriveNavigationItemName(IconNames.CreateServiceReport, ref this.createServiceReportNavigationMenuItem);
            // Uses the same ref fields filled in Initialize, so the items created there are the
            // ones renamed.
            this.UpdateDriveNavigationItemName(IconNames.RegisterDrive, ref this.registerNavigationMenuItem);
            this.UpdateDriveNavigationItemName(IconNames.SearchDrive, ref this.searchNavigationMenuItem);

            // The navigation items are renamed before the base class handles the language change.
            base.OnLanguageChanging(sender, e);
        }

        /// <summary>
        /// Returns false while the serial number dialog is shown, disabling the search command.
        /// OnSearchBySerialNumber and OnClosedSerialNumberWindow call RaiseCanExecuteChanged so the
        /// UI rechecks this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteSearchBySerialNumber(object obj)
        {
            return !this.isSerialNumberWindowOpen;
        }

        /// <summary>Checks a command of the DIB can run or not</summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   Always <c>true</c>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DelegateCommand_CanExecute(object obj)
        {
            // Unconditional, so commands using this check are always enabled.
            return true;
        }

        /// <summary>
        /// Returns an updater that feeds the loaded templates into a service reporting view model.
        /// Returns null after showing a message on cancellation, on an empty template set, or on
        /// any other exception; callers treat null as a reason not to open the window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task<ViewModelUpdater> InitializeCreateServiceReportTemplateAsync()
        {
            ViewModelUpdater updater = null;
            try
            {
                // Stream.Null marks that nothing was downloaded, which the reference check below
                // uses to choose the offline template.
                var templateStream = Stream.Null;
                // A download is wanted when the setting forces it or no offline template exists.
                // Because of short-circuiting, the browser and authentication checks run only
                // then. If either check fails, the offline template is used instead.
                if ((this.settings.AlwaysDownloadTemplateFromDibService || !this.offlineTemplateConnector.ChecksExistTemplate()) && this.dibRestConnector.IsBrowserAcceptable() && this.dibRestConnector.InitializeAuthenticationCode())
                {
                    try
                    {
                        // The download runs under a progress dialog with a cancel button whose
                        // request text is formatted with the service name. ReadTemplateFileAsync
                        // receives that dialog's token.
                        templateStream = await this.backgroundTaskService.ProgressWithCancellation<Stream>(this.ReadTemplateFileAsync, string.Format(this.LocalizationProvider.GetTranslation(Translation.General_RequestCancellation), ServiceDisplayName), this.LocalizationProvider.GetTranslation(Translation.General_Cancel), false, false, false);
                    }
                    catch (TaskCanceledException)
                    {
                        var errorMessage = this.LocalizationProvider.GetTranslation(Translation.InitializeReportGenerator_requestReportTemplateCanceled);
                        var canceledTitle = this.LocalizationProvider.GetTranslation(Translation.General_ErrorMessageBoxTitle);
                        this.messageWindowProvider.Show(errorMessage, canceledTitle, MessageBoxButton.OK);
                        // Cancelling the download aborts the whole operation; the offline template
                        // is not tried.
                        return null;
                    }
                }

                // Example: with the setting off and an offline template present, no download
                // happens, templateStream stays Stream.Null, and the offline template is loaded.
                if (ReferenceEquals(templateStream, Stream.Null))
                {
                    // Get offline template
                    templateStream = this.offlineTemplateConnector.LoadExistingTemplate();
                }
                else
                {
                    // A freshly downloaded template is stored offline before it is read, so a
                    // later call can run without a download.
                    this.offlineTemplateConnector.SaveTemplate(templateStream);
                }

                // The zip is parsed inside a second progress dialog. The lambda ignores the token,
                // so cancelling does not reach LoadFromZip itself.
                var templates = await this.backgroundTaskService.ProgressWithCancellation<List<WizardConfiguration>>(token => this.wizardConfigurationLoader.LoadFromZip(templateStream), string.Format(this.LocalizationProvider.GetTranslation(Translation.General_RequestCancellation), ServiceDisplayName), this.LocalizationProvider.GetTranslation(Translation.General_Cancel), false, false, false);

                // A null result and an empty list are treated alike: an info box is shown and no
                // window opens.
                if (templates == null || templates.Count == 0)
                {
                    var infoMessageBoxTitle = this.LocalizationProvider.GetTranslation(Translation.General_Info);
                    var noTemplatesFoundMessage = string.Format(this.LocalizationProvider.GetTranslation(Translation.CreateReport_noTemplatesFound), ServiceDisplayName);

                    this.messageWindowProvider.Show(noTemplatesFoundMessage, infoMessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return null;
                }

                // The handler captures the loaded templates and reports success only for a
                // ServiceReportingViewModel. It leaves the translation key unchanged.
                ViewModelUpdaterHandler updaterHandler = (IViewModel viewModel, ref string translationKey) =>
                    {
                        if (viewModel is ServiceReportingViewModel reportingViewModel)
                        {
                            reportingViewModel.Initialize(templates);
                            return true;
                        }

                        return false;
                    };
                updater = new ViewModelUpdater(updaterHandler);
            }
            catch (TaskCanceledException)
            {
                // Covers a cancellation raised while the templates are being loaded from the zip.
                var errorMessage = this.LocalizationProvider.GetTranslation(Translation.InitializeReportGenerator_requestReportTemplateCanceled);
                var canceledTitle = this.LocalizationProvider.GetTranslation(Translation.General_ErrorMessageBoxTitle);
                this.messageWindowProvider.Show(errorMessage, canceledTitle, MessageBoxButton.OK);
                return null;
            }
            catch (Exception ex)
            {
                var title = this.LocalizationProvider.GetTranslation(Translation.General_ErrorMessageBoxTitle);
                // Any other failure shows the same no-templates text to the user, while the full
                // exception goes to the log.
                var errorMessage = string.Format(this.LocalizationProvider.GetTranslation(Translation.CreateReport_noTemplatesFound), ServiceDisplayName);
                this.messageWindowProvider.Show(errorMessage, title, MessageBoxButton.OK);
                this.customLogger.Error(ex.ToString());

                return null;
            }

            return updater;
        }

        /// <summary>
        /// Returns the drive's serial number, or an empty string after showing an error box.
        /// Callers treat an empty result as a reason to stop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSerialNumber(string driveName, int channel, int node)
        {
            var title = this.LocalizationProvider.GetTranslation(Translation.General_ErrorMessageBoxTitle);
            // The drive is looked up by channel and node only; driveName is used only in the
            // messages.
            var drive = this.driveService.GetDrive(channel, node);

            if (drive == null)
            {
                var driveNotFoundMessage = string.Format(this.LocalizationProvider.GetTranslation(DriveNotFoundMessageKey), driveName);
                this.messageWindowProvider.Show(driveNotFoundMessage, title, MessageBoxButton.OK);
                return string.Empty;
            }

            var serialNumberInfo = drive.GetDeviceInfo(DevInfoCode.SerialNumber);
            // A missing device info entry and a null or empty value both count as no serial
            // number.
            if (string.IsNullOrEmpty(serialNumberInfo?.ValueString))
            {
                var serialNumberNotFoundMessage = string.Format(this.LocalizationProvider.GetTranslation(SerialNumberNotFoundMessageKey), driveName);
                this.messageWindowProvider.Show(serialNumberNotFoundMessage, title, MessageBoxButton.OK);
                return string.Empty;
            }

            return serialNumberInfo.ValueString;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigateToSearchDriveView(string driveName, int channel, int node)
        {
            // The error has already been shown by GetSerialNumber, so an empty result just ends
            // the navigation.
            var serialNumber = this.GetSerialNumber(driveName, channel, node);
            if (string.IsNullOrEmpty(serialNumber))
            {
                return;
            }

            this.SearchDriveBySerialNumber(serialNumber);
        }

        /// <summary>
        /// The serial number is the window key, so each serial number has at most one search
        /// window, however the search was started.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void SearchDriveBySerialNumber(string serialNumber)
        {
            var title = this.LocalizationProvider.GetTranslation(SearchDriveTitleKey) ?? string.Empty;
            ViewModelUpdater updater = null;

            // An existing window is brought forward with a null updater, so its data is not
            // fetched again.
            if (this.WindowActivator.IsExist<SearchDriveViewModel>(serialNumber))
            {
                this.WindowActivator.ActivateWindow<SearchDriveViewModel>(serialNumber, title, false, updater);
                return;
            }

            // The browser and authentication checks come after the existence check, so
            // reactivating a window needs neither of them.
            if (!this.dibRestConnector.IsBrowserAcceptable() || !this.dibRestConnector.InitializeAuthenticationCode())
            {
                return;
            }

            var dibDrive = await this.driveStructureProvider.GetDriveStructureAsync(serialNumber);

            // A null or empty structure ends the search without a message from this method.
            if (DIBDriveStructure.IsNullOrEmpty(dibDrive))
            {
                return;
            }

            // The Canceled sentinel is compared by reference and produces an error box formatted
            // with the serial number.
            if (ReferenceEquals(dibDrive, DIBDriveStructure.Canceled))
            {
                var canceledTitle = this.LocalizationProvider.GetTranslation(Translation.General_ErrorMessageBoxTitle);
                var canceledMessage = string.Format(this.LocalizationProvider.GetTranslation(Translation.InitializeReportGenerator_requestReportTemplateCanceled), serialNumber);
                this.messageWindowProvider.Show(canceledMessage, canceledTitle, MessageBoxButton.OK);
                return;
            }

            ViewModelUpdaterHandler updaterHandler = (IViewModel viewModel, ref string translationKey) =>
                {
                    if (viewModel is SearchDriveViewModel searchDrive)
                    {
                        // Example: if the title translation is "T" and the serial number is "A1",
                        // the window title key becomes "T - A1".
                        translationKey = this.LocalizationProvider.GetTranslation(SearchDriveTitleKey) + TitleSeparator + serialNumber;
                        searchDrive.InitializeData(dibDrive);

                        return true;
                    }

                    return false;
                };
            updater = new ViewModelUpdater(updaterHandler);

            this.WindowActivator.ActivateWindow<SearchDriveViewModel>(serialNumber, title, false, updater);
        }

        /// <summary>
        /// The dialog instance is reused across opens, and a Closed subscription is added on each
        /// show. The finally block removes it, so each show has exactly one handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClosedSerialNumberWindow(object sender, EventArgs e)
        {
            try
            {
                this.isSerialNumberWindowOpen = false;

                // A search starts only when the dialog closes with a positive result, using the
                // serial number it captured.
                if (this.serialNumberWindow.DialogResult)
                {
                    this.SearchDriveBySerialNumber(this.serialNumberWindow.SerialNumber);
                }
            }
            finally
            {
                this.serialNumberWindow.Closed -= this.OnClosedSerialNumberWindow;
                this.isSerialNumberWindowOpen = false;
                // The finally block clears the flag and refreshes the command even if starting the
                // search throws, so the search command cannot stay disabled.
                this.searchBySerialNumberCommand?.RaiseCanExecuteChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void NavigateToCreateServiceReportView(string driveName, int channel, int node)
        {
            ViewModelUpdater updater = null;

            // Templates are loaded only when no report window exists for this drive. An existing
            // window is activated with a null updater and keeps its state.
            if (!this.WindowActivator.IsExist<ServiceReportingViewModel>(driveName, channel, node))
            {
                updater = await this.InitializeCreateServiceReportTemplateAsync();
                if (updater == null)
                {
                    return;
                }
            }

            this.WindowActivator.ActivateWindow<ServiceReportingViewModel>(driveName, channel, node, Resources.TranslatedServiceReportProviderViewTitle, updater);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OnCreateServiceReport(object obj)
        {
            // Each toolbar request loads the templates again, since every such report window is
            // new.
            var updater = await this.InitializeCreateServiceReportTemplateAsync();
            if (updater == null)
            {
                return;
            }

            // Incremented only after a successful load, so an aborted request uses no number. For
            // example, the first two opened windows get the keys "1" and "2".
            this.serviceReportWindowsCount++;
            this.WindowActivator.ActivateWindow<ServiceReportingViewModel>(this.serviceReportWindowsCount.ToString(), Resources.TranslatedServiceReportProviderViewTitle, true, updater);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRegisterDrive(object obj)
        {
            // Registration needs a connection. Otherwise an error dialog formatted with the
            // service name is shown instead.
            if (this.internetConnectionValidator.IsConnected())
            {
                // A running counter gives every toolbar registration window a distinct key,
                // starting at "1".
                this.registerDriveWindowsCount++;
                this.WindowActivator.ActivateWindow<RegisterDriveViewProvider>(this.registerDriveWindowsCount.ToString(), Resources.TranslatedRegisterDriveInformationViewTitle, true, null);
                return;
            }

            var translatedTitle = this.LocalizationProvider.GetTranslation(Translation.General_Info);
            var translatedMessage = string.Format(this.LocalizationProvider.GetTranslation(Translation.General_InternetConnectionNotFound), ServiceDisplayName);

            this.messageWindowProvider.ShowDialog(translatedMessage, translatedTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSearchBySerialNumber(object obj)
        {
            // Guards against a second show while the dialog is open, on top of the command's
            // can-execute check.
            if (this.isSerialNumberWindowOpen)
            {
                return;
            }

            this.isSerialNumberWindowOpen = true;
            // Subscribed right before showing. OnClosedSerialNumberWindow removes the subscription
            // again.
            this.serialNumberWindow.Closed += this.OnClosedSerialNumberWindow;
            this.serialNumberWindow.Show();

            this.searchBySerialNumberCommand?.RaiseCanExecuteChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavigateToRegisterDriveView(string driveName, int channel, int node)
        {
            if (this.internetConnectionValidator.IsConnected())
            {
                // Keyed by drive name, channel and node, so a drive's registration window is
                // addressed by that drive. There is no counter here, unlike the toolbar path.
                this.WindowActivator.ActivateWindow<RegisterDriveViewProvider>(driveName, channel, node, Resources.TranslatedRegisterDriveInformationViewTitle, null);
                return;
            }

            var translatedTitle = this.LocalizationProvider.GetTranslation(Translation.General_Info);
            var translatedMessage = string.Format(this.LocalizationProvider.GetTranslation(Translation.General_InternetConnectionNotFound), ServiceDisplayName);

            this.messageWindowProvider.ShowDialog(translatedMessage, translatedTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Reads the template file from the server.
        /// </summary>
        /// <param name="ct">Cancellable token.</param>
        /// <returns>
        ///   <see cref="Stream"/> with the report templates.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Task<Stream> ReadTemplateFileAsync(CancellationToken ct)
        {
            // The progress dialog's token is passed through, so cancelling in that dialog reaches
            // the download request.
            return this.dibRestConnector.ReadTemplateFileAsync(ct);
        }

        #endregion
    }
}
