using ActiproSoftware.Windows.Input;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Radius.OfflineUserCredential;
using Core.UserAuthentication;
using Core.UserControls.MessageWindowServices;
using Core.Lib.UserControls.MessageWindowServices;
using Core.UserControls.WindowServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Windows;

namespace Core.Radius.ViewModels
{
    /// <summary>
    /// The view model supporting a view used to manage RADIUS settings.
    /// </summary>
    public class RadiusSettingsViewModel : BaseViewModel
    {
        // Members
        private readonly IDriveFileSystem driveFileSystem;
        private readonly IDriveService driveService;
        private readonly IFileSystem hostFileSystem;
        private readonly ICustomLogger logger;
        private readonly IOfflineUserCredentialDefinitionEncoder offlineUserCredentialDefintionEncoder;
        private IAuthenticationCredentialStore authenticationCredentialStore;
        private IFolderManager folderManager;
        private ILocalizationProvider localization;
        private IMessageWindowService messageWindowService;
        private string offlineCredentialFilePath;
        private IRadiusConfigurationAuthorization radiusConfigurationAuthorization;
        private string sharedSecret;
        private IWindowService windowService;
        private readonly ObservableCollection<AuthenticationServerViewModel> authenticationServers;
        private bool isSaveButtonEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="RadiusSettingsViewModel"/> class.
        /// </summary>
        /// <param name="localization">An <see cref="ILocalizationProvider"/> object that is used to translate strings.</param>
        /// <param name="driveService">An <see cref="IDriveService"/> object that is used to discover drives.</param>
        /// <param name="folderManager">An <see cref="IFolderManager"/> object used to display a folder dialog box.</param>
        /// <param name="windowService">An <see cref="IWindowService"/> object used to control the window associated with a view.</param>
        /// <param name="messageWindowService">An <see cref="IMessageWindowService"/> object that is used to display dialogs that indicate the results of configuration operations.</param>
        /// <param name="credentialStore">An <see cref="IAuthenticationCredentialStore"/> object that is used to retrieve a user's drive credentials.</param>
        /// <param name="driveFileSystem">An <see cref="IDriveFileSystem"/> object used to interact with a drive's file system.</param>
        /// <param name="hostFileSystem">An <see cref="IFileSystem"/> object used to interact with the host's file system.</param>
        /// <param name="offlineUserCredentialDefintionEncoder">An <see cref="IOfflineUserCredentialDefinitionEncoder"/> object used to generate RADIUS user credential records from a definition file.</param>
        /// <param name="radiusConfigurationAuthorization">An <see cref="IRadiusConfigurationAuthorization"/> object used to determine if a user should be considered privileged to configure RADIUS.</param>
        /// <param name="logger">An <see cref="ICustomLogger"/> object that is used to log operations.</param>
        public RadiusSettingsViewModel(ILocalizationProvider localization,
                                       IDriveService driveService,
                                       IFolderManager folderManager,
                                       IWindowService windowService,
                                       IMessageWindowService messageWindowService,
                                       IAuthenticationCredentialStore credentialStore,
                                       IDriveFileSystem driveFileSystem,
                                       IFileSystem hostFileSystem,
                                       IOfflineUserCredentialDefinitionEncoder offlineUserCredentialDefintionEncoder,
                                       IRadiusConfigurationAuthorization radiusConfigurationAuthorization,
                                       ICustomLogger logger)
        {
            this.driveFileSystem = driveFileSystem;
            this.driveService = driveService;
            this.folderManager = folderManager;
            this.hostFileSystem = hostFileSystem;
            this.localization = localization;
            this.logger = logger;
            this.messageWindowService = messageWindowService;
            this.offlineUserCredentialDefintionEncoder = offlineUserCredentialDefintionEncoder;
            this.authenticationCredentialStore = credentialStore;
            this.radiusConfigurationAuthorization = radiusConfigurationAuthorization;
            this.windowService = windowService;

            this.authenticationServers = new ObservableCollection<AuthenticationServerViewModel>();
            // The commands are created before the query, so they exist even when the query fails
            // and the constructor returns early.
            this.AuthenticationServerSelectionChangedCommand = new DelegateCommand<object>(this.OnAuthenticationServerSelectionChanged);
            this.BrowseOfflineCredentialFileCommand = new DelegateCommand<object>(this.OnBrowseOfflineCredentialFile);
            this.CancelCommand = new DelegateCommand<object>(this.OnCancel);
            this.SaveCommand = new DelegateCommand<object>(this.OnSave);

            // don't allow the user to modify the settings if the drive service doesn't support RADIUS authentication
            if (!this.QueryRadiusAuthenticationData())
            {
                this.logger.Warn(this.localization.GetTranslation("Core.RadiusSettingsViewModel_ControlsDisabledReason"));
                return;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="AuthenticationServerViewModel"/> objects inside that represent
        /// the RADIUS authentication servers in the user's account.
        /// </summary>
        public ObservableCollection<AuthenticationServerViewModel> AuthenticationServers
        {
            get {
                return this.authenticationServers;
            }
        }

        /// <summary>
        /// Gets or sets the command to run when an authentication server is selected in the UI.
        /// </summary>
        public DelegateCommand<object> AuthenticationServerSelectionChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the command to run when the browse button is pressed
        /// </summary>
        public DelegateCommand<object> BrowseOfflineCredentialFileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the command to run when the cancel button is clicked on.
        /// </summary>
        public DelegateCommand<object> CancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the save button is enabled.
        /// </summary>
        public bool IsSaveButtonEnabled
        {
            get {
                return this.isSaveButtonEnabled;
            }
            set {
                this.isSaveButtonEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the offline user credential file path
        /// </summary>
        public string OfflineCredentialFilePath
        {
            get {
                return this.offlineCredentialFilePath;
            }
            set {
                // Notification and the control-state refresh happen only when the path actually
                // changes.
                if (value != this.offlineCredentialFilePath)
                {
                    this.offlineCredentialFilePath = value;

                    // raise the NotifyPropertyChanged event for this property
                    this.NotifyPropertyChanged("OfflineCredentialFilePath");

                    this.UpdateUIControlStates();
                }
            }
        }

        /// <summary>
        /// Gets or sets the command to run when the save button is clicked on.
        /// </summary>
        public DelegateCommand<object> SaveCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the shared secret
        /// </summary>
        public string SharedSecret
        {
            get {
                return this.sharedSecret;
            }
            set {
                // set the member variable even if its new value matches its old value
                this.sharedSecret = value;

                // raise the NotifyPropertyChanged event for this property
                this.NotifyPropertyChanged("SharedSecret");

                this.UpdateUIControlStates();
            }
        }

        /// <summary>
        /// Refreshes the state of the UI controls.
        /// </summary>
        public void UpdateUIControlStates()
        {
            // Save is enabled only when at least one server is selected and there is something to
            // write: a non-blank shared secret, a non-blank credential file path, or both.
            this.IsSaveButtonEnabled = (this.GetSelectedAuthenticationServers().Count > 0) && (!String.IsNullOrWhiteSpace(this.SharedSecret) || !String.IsNullOrWhiteSpace(this.OfflineCredentialFilePath));
            // IsSaveButtonEnabled raises no change notification of its own, so it has to be raised
            // here after the value is set.
            this.NotifyPropertyChanged("IsSaveButtonEnabled");
        }

        /// <summary>
        /// Disposes of this object's used resources.
        /// </summary>
        /// <param name="disposing">A value to indicate whether or not to dispose of managed resources.</param>
        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Uses the definition file at <paramref name="definitionFilePath"/> to generate a RADIUS message-like record.
        /// </summary>
        /// <param name="definitionFilePath">The path to the definition file to encode.</param>
        /// <param name="outputStream">A stream that is set to the encoded data.</param>
        /// <returns>A value set to <c>true</c> on success; or <c>false</c> on failure.</returns>
        protected bool GetEncodedOfflineUserCredentialData(string definitionFilePath, ref MemoryStream outputStream)
        {
            OfflineUserCredentialDefinitionFileSource definitionDataSource = new OfflineUserCredentialDefinitionFileSource(this.logger, this.hostFileSystem);
            OfflineUserCredentialDefinitionEncoderResult encoderResult = OfflineUserCredentialDefinitionEncoderResult.InputFileReadError;

            // If Load fails, the encoder is never called and the preset InputFileReadError result
            // is what gets logged.
            if (definitionDataSource.Load(definitionFilePath))
            {
                outputStream = new MemoryStream();
                encoderResult = this.offlineUserCredentialDefintionEncoder.Encode(definitionDataSource, OfflineUserCredentialRecordType.RadiusMessageLike, outputStream);
            }

            if (encoderResult != OfflineUserCredentialDefinitionEncoderResult.Success)
            {
                this.logger.Error("GetEncodedOfflineUserCredentialData() - error encoding user credential: " + encoderResult);

                // The same file-open error message is shown whatever the encoder result was,
                // including errors that occur during encoding itself.
                DialogConfiguration offlineUserCredentialEncoderErrorDialogConfiguration = new DialogConfiguration(this.localization.GetTranslation("Core.RadiusSettingsViewModel_OfflineCredentialEncoderErrorDialogTitle"),
                                                                                                                   this.localization.GetTranslation("Core.RadiusSettingsViewModel_OfflineCredentialEncoderFileOpenErrorMessage"),
                                                                                                                   MessageBoxButton.OK,
                                                                                                                   messageIcon: null,
                                                                                                                   messageIconSource: null,
                                                                                                                   contentDisplayMethod: ContentDisplayMethod.TaskResults);
                this.messageWindowService.ShowDialog(DialogType.Failed, offlineUserCredentialEncoderErrorDialogConfiguration);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Called when the browse button is pressed
        /// </summary>
        /// <param name="parameter">An object that represents the command parameter.</param>
        private void OnBrowseOfflineCredentialFile(object parameter)
        {
            string offlineCredentialFilePath = (string)this.folderManager.OpenFileDialog("INI Files (*.ini)|*.ini", "", ".ini");

            // A cancelled dialog is expected to return null or empty, and in that case the current
            // path is kept.
            if (!string.IsNullOrEmpty(offlineCredentialFilePath))
            {
                this.OfflineCredentialFilePath = offlineCredentialFilePath;
                // The setter already refreshes control states when the path changes. This extra
                // call also refreshes them when the same file is picked again.
                this.UpdateUIControlStates();
            }
        }

        /// <summary>
        /// Called when the selection has changed in the authentication servers list
        /// </summary>
        /// <param name="parameter">An object that represents the command parameter.</param>
        private void OnAuthenticationServerSelectionChanged(object parameter)
        {
            this.UpdateUIControlStates();
        }

        /// <summary>
        /// Called when the cancel button is clicked.
        /// </summary>
        /// <param name="parameter">An object that represents the parameter sent to the command by the button control.</param>
        private void OnCancel(object parameter)
        {
            this.windowService.Close(parameter as IDisplayable, false);
        }

        /// <summary>
        /// Called when the save button is clicked.
        /// </summary>
        /// <param name="parameter">An object that represents the parameter sent to the command by the button control.</param>
        private void OnSave(object parameter)
        {
            byte[] sharedSecretBytes = null;
            int successCount = 0;
            int errorCount = 0;
            MemoryStream encodedOfflineUserCredentialData = null;
            DialogConfiguration messageWindowDialogConfiguration;
            List<AuthenticationServerViewModel> selectedAuthenticationServers;
            List<IDrive> sharedSecretFailedDrives = null;
            List<IDrive> offlineUserCredentialFailedDrives = null;

            // The credential file is encoded before anything is written to any drive, so an
            // encoding failure aborts the save with no drive touched.
            if (string.IsNullOrWhiteSpace(this.OfflineCredentialFilePath) == false)
            {
                if (this.GetEncodedOfflineUserCredentialData(this.OfflineCredentialFilePath, ref encodedOfflineUserCredentialData) == false)
                {
                    return;
                }
            }

            selectedAuthenticationServers = this.GetSelectedAuthenticationServers();
            // This is a guard for when the save command runs even though no server is selected.
            if (selectedAuthenticationServers.Count <= 0)
            {
                this.logger.Debug("OnSave() - No authentication servers are selected.");
                return;
            }

            // Both failure lists are created even when their step is skipped, because
            // CreateErrorMessageWindow returns without showing anything if either list is null.
            sharedSecretFailedDrives = new List<IDrive>();
            if (string.IsNullOrWhiteSpace(this.SharedSecret) == false)
            {
                // convert the string to bytes
                sharedSecretBytes = Encoding.UTF8.GetBytes(this.SharedSecret);

                // configure the shared secret on each drive
                foreach (AuthenticationServerViewModel authenticationServer in selectedAuthenticationServers)
                {
                    authenticationServer.Drives.ForEach(drive =>
                    {
                        // Privilege is checked again at save time, and a failed check counts as a
                        // failure for that drive. Each drive is cast to IRadiusAuthenticatedDrive
                        // without a check.
                        if (this.radiusConfigurationAuthorization.IsPrivilegedToConfigureRadius(drive) == false)
                        {
                            errorCount++;
                            this.logger.Error("OnSave() - Not privileged to set shared secret on drive: " + drive.Name);
                            sharedSecretFailedDrives.Add(drive);
                        }
                        else if (((IRadiusAuthenticatedDrive)drive).SetSharedSecret(sharedSecretBytes) == AuthenticationOperationErrorCode.Success)
                        {
                            successCount++;
                        }
                        else
                        {
                            errorCount++;
                            this.logger.Error("OnSave() - Error setting shared secret on drive: " + drive.Name);
                            sharedSecretFailedDrives.Add(drive);
                        }
                    });
                }

                this.logger.Debug("OnSave() - Set shared secret results: Success Count=" + successCount + ", Error Count=" + errorCount);
            }

            // The two steps are independent. A drive whose shared secret failed still gets the
            // credential file written to it, and it can then appear in both failure lists.
            offlineUserCredentialFailedDrives = new List<IDrive>();
            if (encodedOfflineUserCredentialData != null)
            {
                // store the encoded data on each drive.
                // clear the success and error count variables for reuse.
                successCount = 0;
                errorCount = 0;
                foreach (AuthenticationServerViewModel authenticationServer in selectedAuthenticationServers)
                {
                    authenticationServer.Drives.ForEach(drive =>
                    {
                        if (this.radiusConfigurationAuthorization.IsPrivilegedToConfigureRadius(drive) == false)
                        {
                            this.logger.Error("OnSave() - Not privileged to set encoded offline user credential data on drive: " + drive.Name);
                            offlineUserCredentialFailedDrives.Add(drive);
                            errorCount++;
                        }
                        else if (this.driveFileSystem.WriteFile(encodedOfflineUserCredentialData.ToArray(), RadiusConstants.CredentialsFilePath, drive.Channel, drive.DriveNode, null) == true)
                        {
                            successCount++;
                        }
                        else
                        {
                            this.logger.Error("OnSave() - Error setting encoded offline user credential data on drive: " + drive.Name);
                            offlineUserCredentialFailedDrives.Add(drive);
                            errorCount++;
                        }
                    });
                }

                this.logger.Debug("OnSave() - Set offline user credential data results: Success Count=" + successCount + ", Error Count=" + errorCount);
            }

            // If any drive failed in either step, only the failure dialog is shown and the success
            // message is skipped. Drives that succeeded are not listed.
            if ((sharedSecretFailedDrives.Count > 0) || (offlineUserCredentialFailedDrives.Count > 0))
            {
                this.CreateErrorMessageWindow(sharedSecretFailedDrives, offlineUserCredentialFailedDrives);
                return;
            }

            // indicate to the user that the request completed successfully
            messageWindowDialogConfiguration = new DialogConfiguration(this.localization.GetTranslation("Extensions.Core.RadiusSettingsViewModel_SaveSuccessfulMessageWindowTitle"),
                                                                       this.localization.GetTranslation("Extensions.Core.RadiusSettingsViewModel_SaveSuccessfulMessageWindowMessage"),
                                                                       MessageBoxButton.OK,
                                                                       messageIcon: null,
                                                                       messageIconSource: null,
                                                                       contentDisplayMethod: ContentDisplayMethod.TaskResults);
            this.messageWindowService.ShowDialog(DialogType.Passed, messageWindowDialogConfiguration);
        }

        /// <summary>
        /// Shows a single bullet list of every drive that failed either step. Each drive appears
        /// once even if it failed both, and shared-secret failures come first. If either list is
        /// null, nothing is shown.
        /// </summary>
        private void CreateErrorMessageWindow(List<IDrive> sharedSecretFailedDrives, List<IDrive> offlineUserCredentialFailedDrives)
        {
            if ((sharedSecretFailedDrives == null) || (offlineUserCredentialFailedDrives == null))
            {
                return;
            }

            var displayList = new List<TaskResult>();
            var drives = new List<IDrive>();

            foreach (var drive in sharedSecretFailedDrives)
            {
                drives.Add(drive);

                var result = new TaskResult(drive.Name, TaskResultState.Failed);

                displayList.Add(result);
            }

            foreach (var drive in offlineUserCredentialFailedDrives)
            {
                // The duplicate check uses List.Contains, which relies on the IDrive equality.
                // This is reference equality unless the drive type overrides Equals.
                if (drives.Contains(drive) == false)
                {
                    drives.Add(drive);

                    var result = new TaskResult(drive.Name, TaskResultState.Failed);
                    displayList.Add(result);
                }
            }

            DialogConfiguration messageWindowDialogConfiguration = new DialogConfiguration(this.localization.GetTranslation("Extensions.Core.RadiusSettingsViewModel_SaveUnsuccessfulMessageWindowTitle"),
                                                                                           this.localization.GetTranslation("Extensions.Core.RadiusSettingsViewModel_SaveUnsuccessfulMessageWindowMessageForAllDrives"),
                                                                                           MessageBoxButton.OK,
                                                                                           contentDisplayMethod: ContentDisplayMethod.BulletPoints);

            // Indicate to the user which drives could not be configured
            this.messageWindowService.ShowDialog(DialogType.Failed, messageWindowDialogConfiguration, displayList);
        }

        /// <summary>
        /// Returns a new list each time, in the order of AuthenticationServers. The list is empty
        /// when nothing is selected.
        /// </summary>
        private List<AuthenticationServerViewModel> GetSelectedAuthenticationServers()
        {
            List<AuthenticationServerViewModel> selectedServers = new List<AuthenticationServerViewModel>();

            foreach (AuthenticationServerViewModel authenticationServer in this.AuthenticationServers)
            {
                if (authenticationServer.IsSelected == true)
                {
                    selectedServers.Add(authenticationServer);
                }
            }

            return selectedServers;
        }

        /// <summary>
        /// Builds AuthenticationServers from drives with authentication enabled, grouped by server
        /// address and port. Returns false when there are no such drives, none can be configured by
        /// the current user, or none has a valid server configuration. The constructor then returns
        /// early and the list stays empty, so the save button can never be enabled.
        /// </summary>
        private bool QueryRadiusAuthenticationData()
        {
            List<IDrive> drivesToConfigure;
            Dictionary<IUserAuthenticationServerConfiguration, List<IDrive>> radiusServerClusters;
            // The drive service is cast without a type check, so a service that does not implement
            // IAuthenticatedDriveService throws InvalidCastException here, during construction.
            IAuthenticatedDriveService authenticatedDriveService = (IAuthenticatedDriveService)this.driveService;
            List<IDrive> authenticatedDrives;

            // Clearing first means every call rebuilds the list from scratch rather than appending
            // to what a previous call found.
            this.AuthenticationServers.Clear();

            radiusServerClusters = new Dictionary<IUserAuthenticationServerConfiguration, List<IDrive>>();
            drivesToConfigure = new List<IDrive>();

            // get all RADIUS authenticated drives to load and create IAP AuthenticationServerViewModel objects with the results
            authenticatedDrives = authenticatedDriveService.GetAllDrivesWithAuthenticationEnabled();
            if (authenticatedDrives == null)
            {
                this.logger.Debug("QueryRadiusAuthenticationData() - The drive service does not contain any authenticated drives.");
            }
            else if (authenticatedDrives.Count() <= 0)
            {
                this.logger.Debug("QueryRadiusAuthenticationData() - The drive service does not contain any authenticated drives.");
            }

            // A null result and an empty result are treated the same: there is nothing to
            // configure.
            if ((authenticatedDrives == null) || (authenticatedDrives.Count() <= 0))
            {
                return false;
            }

            // login any drives that are not logged in.  Then categorize the ones that are logged in to verify their shared secret and access rights
            authenticatedDrives.ForEach(drive =>
            {
                // Drives that are not yet authenticated are logged on with the stored user
                // credentials. A logon that fails is not reported here; the drive is simply left
                // out by the IsUserAuthenticated check that follows.
                if (!drive.IsUserAuthenticated)
                {
                    drive.LogOn(this.authenticationCredentialStore.UserName,
                                this.authenticationCredentialStore.Password,
                                drive.GetAuthenticationDataProcessTimeout());
                }

                // Only drives the user is privileged to configure are kept, so a server whose
                // drives are all unprivileged never appears in the list.
                if (drive.IsUserAuthenticated && this.radiusConfigurationAuthorization.IsPrivilegedToConfigureRadius(drive))
                {
                    drivesToConfigure.Add(drive);
                }
            });

            if (drivesToConfigure.Count() <= 0)
            {
                this.logger.Debug("QueryRadiusAuthenticationData() - No authenticated drive can be configured by the user.");
                return false;
            }

            drivesToConfigure.ForEach(drive =>
            {
                // Every drive kept here is cast to IRadiusAuthenticatedDrive without a check, so a
                // drive of another type throws InvalidCastException.
                IUserAuthenticationServerConfiguration authServerConf = ((IRadiusAuthenticatedDrive)drive).UserAuthenticationServerConfiguration;
                if ((authServerConf == null) || (authServerConf.IsValid == false))
                {
                    this.logger.Debug("QueryRadiusAuthenticationData() - Unable to get the drive's authentication server configuration.  Skipping drive: " + drive.Name);
                    return;
                }

                // Servers are matched on numeric IP address and port, not on reference equality.
                // The configuration object of the first drive seen becomes the key, and later
                // drives for the same server join its list. For example, three drives reporting
                // the same address and port 1812 give one entry with three drives, while a fourth
                // drive on port 1813 starts a second entry.
                IUserAuthenticationServerConfiguration server = radiusServerClusters.Keys.FirstOrDefault(x => x.IpAddressNumeric == authServerConf.IpAddressNumeric && x.Port == authServerConf.Port);

                if (server != null)
                {
                    radiusServerClusters[server].Add(drive);
                }
                else
                {
                    radiusServerClusters.Add(authServerConf, new List<IDrive>() { drive });
                }
            });

            // This catches the case where every configurable drive had a null or invalid server
            // configuration and was skipped.
            if (radiusServerClusters.Count <= 0)
            {
                this.logger.Debug("QueryRadiusAuthenticationData() - No IAP authentication servers were found in the drive service's authenticated drives.");
                return false;
            }

            // Build a list of IAP authentication servers that don't include drives where the user doesn't have setting privileges, 
            // which allows this command to inherintly ignore those servers.
            foreach (var authServerInfo in radiusServerClusters)
            {
                this.AuthenticationServers.Add(new AuthenticationServerViewModel(authServerInfo.Value, authServerInfo.Key));
            }

            // return true if we found at least one IAP server
            return this.AuthenticationServers.Count > 0;
        }
    }
}
