/*
 * Drives a RADIUS settings window. On construction it collects drives that have authentication
 * enabled, logs the admin on to them with stored credentials where needed, and keeps those
 * privileged for RADIUS configuration. It groups them by server address and port into selectable
 * authentication-server entries. Save first encodes an optional offline user credential file. It
 * then writes the shared secret and the encoded file to every drive of each selected server, and
 * closes the window only when no drive failed. The secret, file path and server selection all feed
 * one routine that decides whether Save is enabled.
 */
using ActiproSoftware.Windows.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;
using System.Windows;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.ViewModel;
using Core.Radius.RadiusConfig.OfflineUserCredential;
using Core.UserAuthentication;
using Core.UserControls.WindowServices;

namespace Core.Radius.RadiusConfig.ViewModels
{
    /// <summary>
    /// View model bound by the settings view. All its state lives in the fields below, and every
    /// input change ends in UpdateUIControlStates so the Save button and bindings stay consistent.
    /// </summary>
    public class RadiusSettingsViewModel : BaseViewModel
    {
        private readonly IAuthenticationCredentialStore credentialStore;
        private readonly IDriveFileSystem driveFileSystem;

        private readonly IDriveService driveService;

        private readonly IFolderManager folderManager;

        private readonly IFileSystem hostFileSystem;
        private readonly ILocalizationProvider localization;
        private readonly ICustomLogger logger;

        private readonly IMessageWindowService messageWindowService;
        /// <summary>
        /// Turns a loaded credential definition into the binary record stream that Save writes to
        /// drives.
        /// </summary>
        private readonly IOfflineUserCredentialDefinitionEncoder offlineUserCredentialDefintionEncoder;
        /// <summary>
        /// Decides per drive whether RADIUS may be configured. It is asked when the server list is
        /// built and again for each drive in Save.
        /// </summary>
        private readonly IRadiusConfigurationAuthorization radiusConfigurationAuthorization;

        private readonly IWindowService windowService;
        /// <summary>
        /// Path picked through the browse dialog or typed by the user. Null or whitespace means no
        /// offline credential file is applied.
        /// </summary>
        private string browsedOfflineCredentialFilePath;
        private string sharedSecret;

        /// <summary>
        /// True while the shared secret contains characters outside the accepted ASCII range. It
        /// only drives the warning text and does not block Save.
        /// </summary>
        private bool showSharedSecretWarning;


        /// <summary>
        /// One entry per distinct server address and port, each holding the drives that use it. It
        /// is filled once by PopulateAuthenticationServers and is the source of the user's
        /// selection.
        /// </summary>
        private readonly ObservableCollection<AuthenticationServerViewModel> authenticationServers;
        private DelegateCommand<object> authenticationServerSelectionChangedCommand;
        private DelegateCommand<object> browseOfflineCredentialFileCommand;
        private DelegateCommand<object> cancelCommand;
        /// <summary>
        /// Has no change notification of its own. UpdateUIControlStates raises a refresh after
        /// setting it.
        /// </summary>
        private bool isSaveButtonEnabled;
        private DelegateCommand<object> saveCommand;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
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
            this.localization = localization;
            this.driveService = driveService;
            this.folderManager = folderManager;
            this.messageWindowService = messageWindowService;
            this.credentialStore = credentialStore;
            this.driveFileSystem = driveFileSystem;
            this.hostFileSystem = hostFileSystem;
            this.offlineUserCredentialDefintionEncoder = offlineUserCredentialDefintionEncoder;
            this.radiusConfigurationAuthorization = radiusConfigurationAuthorization;
            this.logger = logger;

            // The collection must exist before PopulateAuthenticationServers runs, because that
            // method clears and fills it.
            authenticationServers = new ObservableCollection<AuthenticationServerViewModel>();

            this.windowService = windowService;

            // Commands are created before the drive scan, so they are bound even when no server is
            // found.
            BrowseOfflineCredentialFileCommand = new DelegateCommand<object>(BrowseOfflineCredentialFile);
            CancelCommand = new DelegateCommand<object>(Cancel);
            SaveCommand = new DelegateCommand<object>(Save);
            AuthenticationServerSelectionChangedCommand = new DelegateCommand<object>(AuthenticationServerSelectionChanged);

            // A failed scan is only logged. The window still opens with an empty list, and Save
            // stays disabled because no server can be selected.
            if (!PopulateAuthenticationServers())
            {
                logger.Warn("No radius authentication servers available.");
            }
        }

        public ObservableCollection<AuthenticationServerViewModel> AuthenticationServers => authenticationServers;

        public DelegateCommand<object> AuthenticationServerSelectionChangedCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return authenticationServerSelectionChangedCommand; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { authenticationServerSelectionChangedCommand = value; }
        }

        public DelegateCommand<object> BrowseOfflineCredentialFileCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return browseOfflineCredentialFileCommand; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { browseOfflineCredentialFileCommand = value; }
        }

        public DelegateCommand<object> CancelCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return cancelCommand; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { cancelCommand = value; }
        }

        public bool IsSaveButtonEnabled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get{ return isSaveButtonEnabled; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { isSaveButtonEnabled = value;}
        }

        /// <summary>
        /// The setter raises a notification only on a real change. SharedSecret assigns this on
        /// every edit, so unchanged values cost nothing.
        /// </summary>
        public bool IsSharedSecretWarningVisible
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return showSharedSecretWarning;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (value != showSharedSecretWarning)
                {
                    showSharedSecretWarning = value;
                    // Passes an empty property name, which under INotifyPropertyChanged stands for
                    // all properties, so the warning text and every other binding refresh
                    // together.
                    NotifyPropertyChanged("");
                }
            }
        }

        public string OfflineCredentialFilePath
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return browsedOfflineCredentialFilePath; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (value != browsedOfflineCredentialFilePath)
                {
                    browsedOfflineCredentialFilePath = value;
                    NotifyPropertyChanged();
                    // A new path can switch Save on or off, so the enabled state is recomputed
                    // right after the value changes.
                    UpdateUIControlStates();
                }
            }
        }

        public DelegateCommand<object> SaveCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return saveCommand; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { saveCommand = value; }
        }

        /// <summary>
        /// The translation is passed through string.Format with an empty argument, so any {0}
        /// placeholder in it resolves to nothing. The other title and message texts follow the same
        /// pattern.
        /// </summary>
        public string SelectAuthenticationServerText =>
            string.Format(
                CultureInfo.InvariantCulture,
                localization.GetTranslation("#Translate 2126 /RadiusSettingsView/The label for the authentication server selection control in the Radius Settings View/ Authentication servers:"),
                "");

        public string SharedSecret
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return sharedSecret;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (value != sharedSecret)
                {
                    sharedSecret = value;
                    // The warning is recomputed on every change. For example, typing "abc" hides
                    // it, while adding a non-ASCII letter or a tab shows it.
                    IsSharedSecretWarningVisible = !IsStringPureAscii(sharedSecret);
                    // The secret value is shown in several bindings, so every property is
                    // refreshed rather than only this one.
                    NotifyPropertyChanged("");
                    UpdateUIControlStates();
                }
            }
        }

        public string SharedSecretValidationWarningMsgText =>
            string.Format(CultureInfo.InvariantCulture,
                localization.GetTranslation("#Translate 2123 /RadiusSettingsView/Message displayed if shared secret pattern validation filed/ Shared secret may only contain printable ASCII characters."),
                "");

        public string WindowTitle =>
            string.Format(CultureInfo.InvariantCulture,
                localization.GetTranslation("#Translate 2129 /RadiusSettingsView/Title of the Radius Settings View/ Radius settings"),
                "");

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateUIControlStates()
        {
            // Save needs at least one selected server plus either a non-blank secret or a
            // non-blank file path. For example, one ticked server, an empty secret and "users.xml"
            // gives true, while no ticked server gives false whatever else is filled in.
            IsSaveButtonEnabled = GetEnabledAuthenticationServers().Count > 0 &&
                ( !string.IsNullOrWhiteSpace(SharedSecret) || !string.IsNullOrWhiteSpace(OfflineCredentialFilePath) );

            // IsSaveButtonEnabled raises nothing itself, so this full refresh is what makes the
            // button state reach the view.
            NotifyPropertyChanged("");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Do not dispose any injected dependecies. Their lifetime is controlled elsewhere.
        }

        /// <summary>
        /// Loads and encodes the file into a new stream that is handed back through outputStream.
        /// It returns true only when the encoder reports Success. On any failure it logs the
        /// result, shows an error dialog and returns false, and the caller must not use the stream.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected bool GetEncodedOfflineUserCredentialData(string definitionFilePath, ref MemoryStream outputStream)
        {
            var dataSource = new OfflineUserCredentialDefinitionFileSource(logger, hostFileSystem);

            // Starts as a read error, so a file that fails to load is reported with that result
            // without the encoder ever running.
            var encodingResult = OfflineUserCredentialDefinitionEncoderResult.InputFileReadError;

            if (dataSource.Load(definitionFilePath))
            {
                // The stream is created only after a successful load. When loading fails, the
                // caller's variable keeps its previous value.
                outputStream = new MemoryStream();

                encodingResult = offlineUserCredentialDefintionEncoder.Encode(
                    dataSource, OfflineUserCredentialRecordType.RadiusMessageLike, outputStream);
            }

            // Load failures and encoder failures both end here, so the user sees one dialog for
            // either case.
            if (encodingResult != OfflineUserCredentialDefinitionEncoderResult.Success)
            {
                logger.Error("Radius User Credential file encoding failure : " + encodingResult.ToString());

                var errorDialog = new DialogConfiguration(
                    localization.GetTranslation("#Translate 2215 /RadiusView/Error dialog title/ Radius User Credentials Load Error"),
                    localization.GetTranslation("#Translate 2216 /RadiusView/Error dialog body/ Radius User Credentials file failed to load"),
                    new Guid("64D35B2A-B1B8-49C2-B431-CB6AE9ABA72C"),
                    MessageBoxButton.OK
                );

                messageWindowService.ShowDialog(DialogType.Error, errorDialog);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true for null or empty text, so a cleared secret hides the warning. Otherwise
        /// every character must pass both checks below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsStringPureAscii(object value)
        {
            if (string.IsNullOrEmpty((string)value))
            {
                return true;
            }

            var str = (string)value;

            // In UTF-8 only characters below 128 take one byte, so any other character makes the
            // byte count larger than the length. For example, "é" gives 2 bytes against 1
            // character and returns false here.
            if (Encoding.UTF8.GetByteCount(str) != str.Length)
            {
                return false;
            }

            // Printable ASCII is in the range [32-127], remaining are most likely special characters.
            for (var i = 0; i < str.Length; i++)
            {
                var character = str[i];
                // Rejects control characters such as tab, carriage return and line feed, which
                // pass the byte-count check because they encode to one byte.
                if (character < 32)
                {
                    return false;
                }

                if (character > 127)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Invoked when a server checkbox changes, because the selection count is part of the Save
        /// condition.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AuthenticationServerSelectionChanged(object parameter)
        {
            UpdateUIControlStates();
        }

        /// <summary>
        /// Builds a new list of the ticked entries on each call, in display order. An empty result
        /// means nothing is selected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<AuthenticationServerViewModel> GetEnabledAuthenticationServers()
        {
            var enabledAuthenticationServers = new List<AuthenticationServerViewModel>();

            foreach (var kvp in AuthenticationServers)
            {
                if (kvp.IsSelected)
                {
                    enabledAuthenticationServers.Add(kvp);
                }
            }

            return enabledAuthenticationServers;
        }

        /// <summary>
        /// Returns false, leaving the list empty, when no drive has authentication enabled, when
        /// none can be logged on to and is privileged, or when none has a valid server
        /// configuration. Each of these cases is logged separately.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool PopulateAuthenticationServers()
        {
            AuthenticationServers.Clear();

            // driveService must also implement IAuthenticatedDriveService. Otherwise the as-cast
            // gives null and the call throws.
            var drives = (driveService as IAuthenticatedDriveService).GetAllDrivesWithAuthenticationEnabled();

            if (drives == null)
            {
                logger.Debug("Ecountered no authenticated drives.");
                return false;
            }

            // A null result and an empty result are handled alike, by returning false before any
            // logon is attempted.
            if (drives.Count() <= 0)
            {
                logger.Debug("Ecountered no authenticated drives.");
                return false;
            }

            var drivesToConfigure = new List<IUiDrive>();

            // Authenticate the admin where needed and keep the drives that may be configured.
            drives.ForEach(
                (drive) =>
                {
                    var authenticatedDrive = drive as IAuthenticatedDrive;

                    // Logs on with the stored admin user name and password only where the drive is
                    // not already authenticated, so existing sessions are reused.
                    if (!authenticatedDrive.IsUserAuthenticated)
                    {
                        authenticatedDrive.LogOn(credentialStore.UserName, credentialStore.Password, authenticatedDrive.GetAuthenticationDataProcessTimeout());
                    }

                    // Checked again because the logon may have failed. Such drives are skipped
                    // without a log entry.
                    if (!authenticatedDrive.IsUserAuthenticated)
                    {
                        return;
                    }

                    // Only drives passing this check reach the server list, so later configuration
                    // never targets a drive that was excluded here.
                    if (radiusConfigurationAuthorization.IsPrivilegedToConfigureRadius(drive))
                    {
                        drivesToConfigure.Add(drive);
                    }
                }
            );

            if (drivesToConfigure.Count() <= 0)
            {
                logger.Debug("Encountered no drives privileged for radius configuration.");
                return false;
            }

            // Filter all authenticated drives to find unique cluster(s).
            var radiusServerClusters = new Dictionary<IUserAuthenticationServerConfiguration, List<IUiDrive>>();

            // Drives are grouped by server. The first valid configuration seen for an address and
            // port becomes the key, and later drives with the same pair join its list. For
            // example, drives A and B on address X port P and drive C on address Y port P give two
            // entries: [A, B] and [C].
            drivesToConfigure.ForEach(
                (drive) =>
                {
                    var authServerConf = (drive as IRadiusAuthenticatedDrive).UserAuthenticationServerConfiguration;

                    if (authServerConf == null || !authServerConf.IsValid)
                    {
                        logger.Warn("Invalid authentication server configuration on drive " + drive.Name);
                        return;
                    }

                    // The match compares only IpAddressNumeric and Port. Other configuration
                    // fields of later drives are ignored, and each lookup scans all keys.
                    var key = radiusServerClusters.Keys.FirstOrDefault(
                            x => x.IpAddressNumeric == authServerConf.IpAddressNumeric
                                 && x.Port == authServerConf.Port
                        );

                    if (key != null)
                    {
                        radiusServerClusters[key].Add(drive);
                    }
                    else
                    {
                        radiusServerClusters.Add(authServerConf, new List<IUiDrive> { drive });
                    }
                }
            );

            if (radiusServerClusters.Count <= 0)
            {
                logger.Debug("Encountered no valid authentication server configurations.");
                return false;
            }

            // The index gives every checkbox a distinct automation id, "RadiusServer0",
            // "RadiusServer1" and so on, in the order the dictionary enumerates its entries.
            int index = 0;

            foreach (var kvp in radiusServerClusters)
            {
                var authenticationServerModel = new AuthenticationServerViewModel(kvp.Value, kvp.Key);
                authenticationServerModel.CheckboxAutomationId = "RadiusServer" + index.ToString();

                AuthenticationServers.Add(authenticationServerModel);

                index++;
            }

            return AuthenticationServers.Count() > 0;
        }


        /// <summary>
        /// Lets the user pick an XML or TSV credential file. A null or empty return means the
        /// dialog was cancelled, and the previous path is kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BrowseOfflineCredentialFile(object parameter)
        {
            var selectedFilePath = folderManager.OpenFileDialog(
                @"%drive%\Global", "", "XML File (*.xml)|*.xml|TSV File (*.tsv)|*.tsv");

            if (!string.IsNullOrEmpty(selectedFilePath))
            {
                OfflineCredentialFilePath = selectedFilePath;
                // The property setter recomputes only when the path differs, so this call also
                // refreshes the state when the same file is picked again.
                UpdateUIControlStates();
            }
        }

        /// <summary>
        /// Closes with false, telling the window service the dialog was dismissed without applying
        /// anything. A parameter that is not IDisplayable reaches Close as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Cancel(object parameter)
        {
            windowService.Close(parameter as IDisplayable, false);
        }

        /// <summary>
        /// Validates first, then applies the secret and the file to each drive, and closes with
        /// true only if no drive failed. When both the secret and the path are blank, nothing is
        /// written and the window still closes with true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Save(object parameter)
        {
            MemoryStream encodedOfflineUserCredentialData = null;

            // Encoding runs before any drive is touched, so a bad file aborts the whole save with
            // no partial changes.
            if (!string.IsNullOrWhiteSpace(OfflineCredentialFilePath))
            {
                bool success = GetEncodedOfflineUserCredentialData(OfflineCredentialFilePath, ref encodedOfflineUserCredentialData);

                if (!success)
                {
                    return;
                }
            }

            var authenticationServers = GetEnabledAuthenticationServers();

            // This repeats the check behind the Save button's enabled state, so a save triggered
            // without a selection still stops here with an informational dialog.
            if (authenticationServers.Count <= 0)
            {
                logger.Debug("No authentication servers selected.");

                var appliedDialog = new DialogConfiguration(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        localization.GetTranslation("#Translate 2122 /RadiusSettingsView/No servers selected title/ No authentication server(s) selected."),
                        ""),
                    string.Format(
                        CultureInfo.InvariantCulture,
                        localization.GetTranslation("#Translate 2121 /RadiusSettingsView/No servers selected message/ The changes can only be applied after at least one authentication server has been chosen!"),
                        ""),
                    new Guid("29B9AC8E-C24E-47C0-ADC2-ECA1BFD2C39F"),
                    MessageBoxButton.OK);

                messageWindowService.ShowDialog(DialogType.Information, appliedDialog);
                return;
            }

            var sharedSecretFailedDrives = new List<IUiDrive>();

            // A blank or whitespace secret leaves every drive's secret unchanged.
            if (!string.IsNullOrWhiteSpace(SharedSecret))
            {
                // Encoded once and reused for every drive. A secret with non-ASCII characters is
                // still sent, as its UTF-8 bytes.
                var sharedSecretBytes = Encoding.UTF8.GetBytes(SharedSecret);
                int successCount = 0;
                int errorCount = 0;

                foreach (var authenticationServer in authenticationServers)
                {
                    authenticationServer.Drives.ForEach( (drive) =>
                    {
                        // Privilege is checked again at apply time. A drive that has lost it is
                        // counted as failed rather than written to.
                        if (!radiusConfigurationAuthorization.IsPrivilegedToConfigureRadius(drive))
                        {
                            errorCount++;
                            logger.Error("Not privileged to apply shared secret to drive " + drive.Name);
                            sharedSecretFailedDrives.Add(drive);
                            return;
                        }

                        // The drive must implement IRadiusAuthenticatedDrive, since the as-cast
                        // gives null otherwise. Any code other than Ok is treated as a failure.
                        var setSharedSecretResult = (drive as IRadiusAuthenticatedDrive).SetSharedSecret(sharedSecretBytes);
                        if (setSharedSecretResult == AuthenticationOperationErrorCode.Ok)
                        {
                            successCount++;
                        }
                        else
                        {
                            errorCount++;
                            logger.Error("Failed to apply shared secret to drive " + drive.Name);
                            sharedSecretFailedDrives.Add(drive);
                        }
                    });
                }

                logger.Debug("Applying shared secret is done, successful: " + successCount.ToString() + ", failed: " + errorCount.ToString());
            }

            // Failures are tracked separately from the secret step, so a drive whose secret failed
            // still gets the file attempt.
            var offlineUserCredentialFailedDrives = new List<IUiDrive>();

            // Non-null only when a path was set and encoding succeeded, because a failed encoding
            // already returned above.
            if (encodedOfflineUserCredentialData != null)
            {
                int successCount = 0;
                int errorCount = 0;

                foreach (var authenticationServer in authenticationServers)
                {
                    authenticationServer.Drives.ForEach( (drive) =>
                    {
                        if (!radiusConfigurationAuthorization.IsPrivilegedToConfigureRadius(drive))
                        {
                            logger.Error("Not privileged to apply offline user credential file to drive " + drive.Name);
                            offlineUserCredentialFailedDrives.Add(drive);
                            errorCount++;
                            return;
                        }

                        // ToArray copies the whole stream on each call, and the same bytes are
                        // written under a fixed file name to each drive's channel and node.
                        var setOfflineUserCredentialResult = driveFileSystem.WriteFile(
                            encodedOfflineUserCredentialData.ToArray(),
                            "RadiusUserCredentials.rcd", drive.Channel, drive.DriveNode, null);
                        if (setOfflineUserCredentialResult)
                        {
                            successCount++;
                        }
                        else
                        {
                            logger.Error("Failed to apply offline user credential file to drive " + drive.Name);
                            offlineUserCredentialFailedDrives.Add(drive);
                            errorCount++;
                        }
                    });
                }

                logger.Debug("Applying radius offline user credentials is done, successful: " + successCount.ToString() + ", failed: " + errorCount.ToString());
            }

            // Any failure in either step keeps the window open after the failure dialog, so the
            // user can retry or cancel.
            if (sharedSecretFailedDrives.Count > 0 || offlineUserCredentialFailedDrives.Count > 0)
            {
                CreateApplyFailedDriveListAndDisplayModal(
                    sharedSecretFailedDrives,
                    offlineUserCredentialFailedDrives);

                return;
            }

            // Reached only when every attempted write succeeded.
            windowService.Close(parameter as IDisplayable, true);
        }

        /// <summary>
        /// Merges both failure lists into one list of drive names, each marked Failed, and shows it
        /// in one error dialog.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateApplyFailedDriveListAndDisplayModal(List<IUiDrive> sharedSecretFailedDrives, List<IUiDrive> offlineUserCredentialFailedDrives)
        {
            // If either list is null, nothing is shown. Save always passes two non-null lists.
            if (sharedSecretFailedDrives == null || offlineUserCredentialFailedDrives == null)
            {
                return;
            }

            var taskResults = new List<TaskResult>();
            // Tracks drives already listed, so a drive that failed both steps appears once.
            var uniqueDrives = new List<IUiDrive>();

            foreach (var drive in sharedSecretFailedDrives)
            {
                uniqueDrives.Add(drive);
                var taskResult = new TaskResult(drive.Name, TaskResultState.Failed);
                taskResults.Add(taskResult);
            }

            foreach (var drive in offlineUserCredentialFailedDrives)
            {
                // Contains uses the drives' equality. For example, secret failures [A, B] and file
                // failures [B, C] produce the entries A, B and C.
                if (!uniqueDrives.Contains(drive))
                {
                    uniqueDrives.Add(drive);
                    var taskResult = new TaskResult(drive.Name, TaskResultState.Failed);
                    taskResults.Add(taskResult);
                }
            }

            // The title and body contain {0}, which is filled with an empty string. TextAndList
            // shows the text above the per-drive results.
            var msgWindowConfig = new DialogConfiguration(
                                    string.Format(
                                        CultureInfo.InvariantCulture,
                                        localization.GetTranslation("#Translate 2174 /RadiusSettingsView/Apply dialog title/ Apply changes{0}"),
                                        ""),
                                    string.Format(
                                        CultureInfo.InvariantCulture,
                                        localization.GetTranslation("#Translate 2175 /RadiusSettingsView/Apply dialog content/ Failed to apply radius changes to some drive(s){0}"),
                                        ""),
                                    new Guid("3ECAE861-CBB6-4EC0-B817-E63175BF4F05"),
                                    MessageBoxButton.OK,
                                    contentDisplayMethod: ContentDisplayMethod.TextAndList);

            messageWindowService.ShowDialog(DialogType.Error, msgWindowConfig, taskResults);
        }
    }
}
