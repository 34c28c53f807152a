using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Abstractions;
using System.Text.RegularExpressions;
using System.Windows;
using Core.Backup;
using Core.Bluetooth;
using Core.Common;
using BackupFileItem = Core.Backup.BackupFileItem;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Files;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.UserControls;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.ViewModel.Events;
using Core.Modules.StatusWindow;
using Core.Services;
using Core.Tasks;
using Core.UserAuthentication;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.UserControls.Dialogs;

namespace Core.Modules.BackupRestore.ViewModel
{
    public abstract class SingleDriveBackupRestoreViewModel : IDriveViewModel, IViewModel, IDisposable
    {
        private readonly IFileSystem fileSystem;
        private readonly ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver;
        private IBluetoothConnection bluetoothConnection;

        private bool canClose = true;
        private bool disposed;
        private IDriveAccessibilityService driveAccessibilityService;
        private int driveChannel;
        private int driveNode;
        private IDriveService driveService;
        private IFileNameGenerator fileNameGenerator;
        private bool isBluetoothDrive;

        /// <summary>Dependency injection container.</summary>
        private IUnityContainer container;

        /// <summary>Gets or sets the connected drive.</summary>
        private IUiDrive drive;

        /// <summary>Gets or sets the event aggregator object for publish-subscribe events.</summary>
        private IEventAggregator eventAggregator;

        /// <summary>Localization provider for machine interface strings.</summary>
        private ILocalizationProvider localizationProvider;

        /// <summary>Logging service.</summary>
        private ICustomLogger logger;

        /// <summary>Message window service.</summary>
        private IMessageWindowService messageWindowService;

        /// <summary>Gets or sets the parameter source of the connected drive.</summary>
        private IDriveParameterSource parameterSource;

        /// <summary>Gets or sets the drive server of the drive.</summary>
        private IServer server;

        #region Properties

        public abstract IView View { get; }

        /// <summary>Gets a value indicating whether the view model can be closed at the moment</summary>
        public bool CanClose
        {
            get => canClose;
            set
            {
                if (value != canClose)
                {
                    canClose = value;
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether the selected drive is a Bluetooth drive</summary>
        public bool IsBluetoothDrive
        {
            get => isBluetoothDrive;
            set => isBluetoothDrive = value;
        }

        /// <summary>Gets the drive's properties as a serialized string</summary>
        public string SerializedState => Drive != null ? ClassSerializer.Serialize(new StatusDriveDTO
        {
            Channel = Drive.Channel,
            DriveNode = Drive.DriveNode
        }) : string.Empty;

        #endregion

        #region IDriveViewModel Members

        #region Properties

        /// <summary>Gets the dependency injection container.</summary>
        protected IUnityContainer Container
        {
            get => container;
            private set => container = value;
        }

        /// <summary>Gets the connected drive.</summary>
        protected IUiDrive Drive
        {
            get => drive;
            private set => drive = value;
        }

        /// <summary>Gets the event aggregator.</summary>
        protected IEventAggregator EventAggregator
        {
            get => eventAggregator;
            private set => eventAggregator = value;
        }

        /// <summary>Gets the localization provider instance.</summary>
        protected ILocalizationProvider LocalizationProvider
        {
            get => localizationProvider;
            private set => localizationProvider = value;
        }

        /// <summary>Gets the logger instance.</summary>
        protected ICustomLogger Logger
        {
            get => logger;
            private set => logger = value;
        }

        /// <summary>Gets the message window service.</summary>
        protected IMessageWindowService MessageWindowService
        {
            get => messageWindowService;
            private set => messageWindowService = value;
        }

        /// <summary>Gets the parameter source of the connected drive.</summary>
        protected IDriveParameterSource ParameterSource
        {
            get => parameterSource;
            private set => parameterSource = value;
        }

        /// <summary>Gets the drive server of the drive.</summary>
        protected IServer Server
        {
            get => server;
            private set => server = value;
        }

        #endregion

        /// <summary>Connect to a bluetooth drive.</summary>
        /// <param name="channel">The channel where the drive is connected.</param>
        /// <param name="node">The node of the drive.</param>
        public void AttachToBluetoothDrive(int channel, int node)
        {
            driveChannel = channel;
            driveNode = node;

            AttachDrive(channel, node);
            SetParameterSource(channel, node);
            RefreshButtons();
            // For Bluetooth the view is active only while the connection reports an active drive,
            // rather than asking the server about the channel and node.
            View.IsActive = bluetoothConnection.ActiveDrive != null;
            // Handing the view a dispose callback lets closing the view tear down this view model;
            // Dispose(bool) clears it again so the view no longer holds a reference afterwards.
            View.Dispose = () =>
            {
                Dispose(true);
                return null;
            };
        }

        /// <summary>Connect to the drive.</summary>
        /// <param name="channel">The channel where the drive is connected.</param>
        /// <param name="node">The node of the drive.</param>
        public void AttachToDrive(int channel, int node)
        {
            driveChannel = channel;
            driveNode = node;

            AttachDrive(channel, node);
            SetParameterSource(channel, node);

            RefreshButtons();
            View.IsActive = Server.DriveConnected(channel, node);
            View.Dispose = () =>
            {
                Dispose(true);
                return null;
            };
        }

        /// <summary>Perform the backup action for the drive.</summary>
        /// <param name="path">The file path of the backup.</param>
        public void Backup(string path)
        {
            if (Drive == null)
            {
                return;
            }

            if (parameterSource == null)
            {
                return;
            }

            // The check runs against the stored channel and node from the last attach, not against
            // Drive.Channel and Drive.DriveNode, so a drive that has dropped off its link makes
            // the backup a silent no-op rather than an error.
            if (IsBluetoothDrive && bluetoothConnection.ActiveDrive == null ||
                !IsBluetoothDrive && !Server.DriveConnected(driveChannel, driveNode))
            {
                return;
            }

            BackgroundWorker worker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true
            };

            string workingText = (string) LocalizationProvider.GetTranslation(TranslationStrings.ProgressIndicatorSavingBackup);

            // The cancel hook is registered before the try block, so every path that returns early
            // or throws must release it; the catch below and RunWorkerCompleted each call
            // CancelRelease for this request.
            IEventedRequest cancelRequest = logOnOffPrivilegeResolver.CancelAssign(new DriveId(Drive.Channel, Drive.DriveNode), this, () => worker.CancelAsync());

            try
            {
                FileInfo downloadTarget;

                // Without startup save-folder arguments the caller's path is used as is; with them
                // the path argument is ignored and a fresh file name is generated inside the
                // configured folder.
                if (!GlobalInfo.Args.ABStartUpArgs.IsActive)
                {
                    downloadTarget = new FileInfo(path);
                }
                else
                {
                    // A missing save folder returns here without starting the worker; the cancel
                    // hook taken above is not released on this path.
                    if (!fileSystem.Directory.Exists(GlobalInfo.Args.ABStartUpArgs.ParameterFileSaveLocation))
                    {
                        Logger.Warn("The parameter file save location does not exist.");
                        MessageWindowService.Show(DialogType.Failed, new DialogConfiguration((string) LocalizationProvider.GetTranslation(TranslationStrings.ErrorParameterFileSaveLocationNotFound), (string) LocalizationProvider.GetTranslation(TranslationStrings.CaptionError), new Guid(TranslationGuids.PopupMessageErrorParameterFileSaveLocation)));
                        return;
                    }

                    // The suffix is built from the drive name and address, then every match of the
                    // naming mask is stripped so the generated file name only holds allowed
                    // characters.
                    string addedSuffix = $"_{Drive.DriveProperties.Name}_{Drive.DriveProperties.Address}";
                    addedSuffix = Regex.Replace(addedSuffix, Parameter.MaskInNamingScheme, string.Empty);
                    string nextAvailableFileName = fileNameGenerator.GetNextAvailableFileName(GlobalInfo.Args.ABStartUpArgs.ParameterFileSaveLocation, addedSuffix, Parameter.ArchiveFileExtension, 2);
                    downloadTarget = new FileInfo(nextAvailableFileName);
                }

                // Any existing file at the target is removed before writing, so a backup to a
                // chosen path overwrites rather than appends or fails.
                if (fileSystem.File.Exists(downloadTarget.FullName))
                {
                    fileSystem.File.Delete(downloadTarget.FullName);
                }

                ProgressDialog progressDialog = new ProgressDialog(false, LocalizationProvider);
                progressDialog.Description = workingText;
                progressDialog.CancelButtonVisibility = Visibility.Visible;
                progressDialog.ProgressBarVisibility = Visibility.Visible;
                progressDialog.CreateCustomWindow();

                // DoWork runs on a background thread, so the in-progress event is published from
                // that thread and subscribers that touch the view depend on the event's own thread
                // marshalling.
                worker.DoWork += (sender, e) =>
                {
                    BackupOrRestoreInProgressEvent backupAggregationEvent = EventAggregator.GetEvent<BackupOrRestoreInProgressEvent>();
                    BackupOrRestoreInProgressEventArgs backupInProgressEventArgs = new BackupOrRestoreInProgressEventArgs();
                    backupInProgressEventArgs.IsInProgress = true;
                    backupInProgressEventArgs.Channel = Drive.Channel;
                    backupInProgressEventArgs.Node = Drive.DriveNode;
                    backupAggregationEvent.Publish(backupInProgressEventArgs);

                    // A cancel that arrives between starting the worker and this check skips the
                    // download entirely; RunWorkerCompleted still fires and publishes the end
                    // event.
                    if (worker.CancellationPending)
                    {
                        return;
                    }

                    // Over Bluetooth the server instance of the Bluetooth connection is used
                    // instead of the injected server, matching the drive chosen in AttachDrive.
                    ParameterWriter.BackupParametersToZip(IsBluetoothDrive ? bluetoothConnection.ServerInstance : Server, ParameterSource, downloadTarget.FullName, worker, null, false);
                };
                // RunWorkerCompleted fires for success, cancel and exceptions thrown in DoWork
                // alike, so the end-of-progress event, the dialog close and the privilege release
                // always happen once the worker has started.
                worker.RunWorkerCompleted += (sender, e) =>
                {
                    BackupOrRestoreInProgressEvent backupAggregationEvent = EventAggregator.GetEvent<BackupOrRestoreInProgressEvent>();
                    BackupOrRestoreInProgressEventArgs backupInProgressEventArgs = new BackupOrRestoreInProgressEventArgs();
                    backupInProgressEventArgs.IsInProgress = false;
                    backupInProgressEventArgs.Channel = Drive.Channel;
                    backupInProgressEventArgs.Node = Drive.DriveNode;
                    backupAggregationEvent.Publish(backupInProgressEventArgs);

                    progressDialog.CloseCustomWindow();
                    logOnOffPrivilegeResolver.CancelRelease(cancelRequest);

                    if (e.Error != null)
                    {
                        string error = e.Error.Message;
                        Logger?.Warn(error);
                        MessageWindowService.Show(DialogType.Error, new DialogConfiguration(error, (string) LocalizationProvider.GetTranslation(TranslationStrings.CaptionError), new Guid(TranslationGuids.PopupMessageErrorBackUp)));
                    }
                };

                // Cancelling stops both the worker flag and the writer itself, because the writer
                // may be inside a long transfer that does not poll the worker; the window is
                // closed here as well as in RunWorkerCompleted.
                progressDialog.CancelProcedure = () =>
                {
                    worker.CancelAsync();
                    ParameterWriter.CancelBackup();
                    progressDialog.CloseCustomWindow();

                    string message = (string) LocalizationProvider.GetTranslation(TranslationStrings.BackupCancelled);
                    Logger.Warn(message);
                    MessageWindowService.Show(DialogType.GeneralInfo, new DialogConfiguration(message, (string) LocalizationProvider.GetTranslation(TranslationStrings.CaptionError), new Guid(TranslationGuids.PopupMessageBackupCancelled)));
                };
                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Only exceptions raised while preparing or starting the worker land here;
                // failures inside DoWork surface through RunWorkerCompleted instead.
                logOnOffPrivilegeResolver.CancelRelease(cancelRequest);

                string error = ex.Message;
                Logger.Warn(error);
                MessageWindowService.Show(DialogType.Failed, new DialogConfiguration(error, (string) LocalizationProvider.GetTranslation(TranslationStrings.CaptionError), new Guid(TranslationGuids.PopupMessageErrorBackUp)));
            }
        }

        /// <summary>Disconnects from the target of the view model and release any resources.</summary>
        public void DetachDrive()
        {
            // Handlers are unhooked before the reference is cleared so the drive no longer keeps
            // this view model alive or calls into it after detach.
            if (Drive != null)
            {
                Drive.DriveNotification -= DriveNotification;
                ((IAuthenticatedDrive) Drive).UserAuthenticationStateChanged -= DriveViewUserAuthenticationStateChanged;
                Drive = null;
            }
        }

        /// <summary>Dispose of current resources.</summary>
        public void Dispose()
        {
            Dispose(true);
        }


        /// <summary>Gets the accessibility of the backup action for the drive.</summary>
        /// <returns>The accessibility of the backup function.</returns>
        public DriveAccessibility IsBackupEnabledForDrive()
        {
            // With no drive or no accessibility service both actions are reported unlocked; the
            // Backup and Restore methods themselves still return early when no drive is attached.
            if (Drive == null)
            {
                return DriveAccessibility.Unlocked;
            }

            if (driveAccessibilityService == null)
            {
                return DriveAccessibility.Unlocked;
            }

            return driveAccessibilityService.CanCreateBackupOfDrive(Drive);
        }

        /// <summary>Gets the accessibility of the restore action for the drive.</summary>
        /// <returns>The accessibility of the restore function.</returns>
        public DriveAccessibility IsRestoreEnabledForDrive()
        {
            if (Drive == null)
            {
                return DriveAccessibility.Unlocked;
            }

            if (driveAccessibilityService == null)
            {
                return DriveAccessibility.Unlocked;
            }

            return driveAccessibilityService.CanWriteToDrive(Drive);
        }

        #endregion

        /// <summary>Instantiates the backup utility components.</summary>
        /// <param name="driveService">Global drive service instance.</param>
        /// <param name="server">Drive server instance.</param>
        /// <param name="localizationProvider">The localization provider to use for string translation.</param>
        /// <param name="driveAccessibilityService">Instance of the drive accessibility service.</param>
        /// <param name="eventAggregator">The EventAggregator instance to use for publish-subscribe events.</param>
        /// <param name="logger">The logger instance to use for logger information.</param>
        /// <param name="fileNameGenerator">The service generating valid file names.</param>
        /// <param name="fileSystem">The service interacting with the file system.</param>
        /// <param name="messageWindowService">Message window service.</param>
        /// <param name="container">The container of the application dependency injection</param>
        /// <param name="logOnOffPrivilegeResolver">Service to resolve log-on and log-off privilege conflicts</param>
        /// <param name="bluetoothConnection">The Bluetooth connection instance</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected SingleDriveBackupRestoreViewModel(IDriveService driveService, IServer server, ILocalizationProvider localizationProvider, IDriveAccessibilityService driveAccessibilityService, IEventAggregator eventAggregator, ICustomLogger logger, IFileNameGenerator fileNameGenerator, IFileSystem fileSystem, IMessageWindowService messageWindowService, IUnityContainer container, ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, IBluetoothConnection bluetoothConnection)
        {
            this.fileSystem = fileSystem;
            this.MessageWindowService = messageWindowService;
            this.LocalizationProvider = localizationProvider;
            this.bluetoothConnection = bluetoothConnection;
            this.Server = server;
            this.Logger = logger;
            this.driveService = driveService;
            this.EventAggregator = eventAggregator;
            this.fileNameGenerator = fileNameGenerator;
            this.driveAccessibilityService = driveAccessibilityService;
            this.Container = container;
            this.logOnOffPrivilegeResolver = logOnOffPrivilegeResolver;
            // The subscription is made in the constructor and is never removed in Dispose, so this
            // instance keeps receiving in-progress events for as long as the aggregator holds it.
            subscribeToBackupOrRestoreChange();
        }

        #region Methods

        #region Protected

        /// <summary>Enables or disables the view</summary>
        protected abstract void DisableView(bool disable);

        /// <summary>Refresh button states</summary>
        protected abstract void RefreshButtons();

        /// <summary>Dispose of current resources</summary>
        /// <param name="disposing">True to dispose of managed (not unmanaged) resource</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // A call with disposing false only marks the object disposed, so a later Dispose(true)
            // does nothing and managed references are never released.
            if (!disposing)
            {
                disposed = true;
                return;
            }

            EventAggregator = null;

            driveAccessibilityService = null;

            // The drive is detached before the parameter source and services are cleared so event
            // handlers are unhooked while the references are still valid.
            DetachDrive();

            if (ParameterSource != null)
            {
                ParameterSource.ConnectionChanged -= ParameterSourceConnectionChanged;
                ParameterSource = null;
            }

            server = null;
            fileNameGenerator = null;
            Logger = null;

            driveService = null;

            // View is abstract and may already be gone in a derived class, hence the null check
            // before deactivating it and dropping its dispose callback.
            if (View != null)
            {
                View.IsActive = false;
                View.Dispose = null;
            }

            Drive = null;
            disposed = true;
        }

        /// <summary>Start the restore action for the drive</summary>
        /// <param name="path">The file path of the backup</param>
        /// <param name="advanced">True to restore advanced drive settings</param>
        /// <param name="selectedItems">Indicates which backup items have been selected</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void Restore(string path, bool advanced, List<BackupFileItem> selectedItems)
        {
            try
            {
                if (Drive == null)
                {
                    return;
                }

                if (IsBluetoothDrive && bluetoothConnection.ActiveDrive == null ||
                    !IsBluetoothDrive && !Server.DriveConnected(driveChannel, driveNode))
                {
                    return;
                }

                // A new RestoreBackup is resolved from the container for each restore, so no
                // restore state carries over between calls.
                RestoreBackup restoreBackup = Container.Resolve<RestoreBackup>();
                IServer restoreServer = IsBluetoothDrive ? bluetoothConnection.ServerInstance : Server;

                restoreBackup.Restore(restoreServer, path, ParameterSource, selectedItems, advanced, Drive.Channel, Drive.DriveNode);
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                Logger.Warn(error);
                // Any exception from the restore is shown to the user with the backup error
                // message identifier, not a restore-specific one.
                MessageWindowService.Show(DialogType.Failed, new DialogConfiguration(error, LocalizationProvider.GetTranslation(TranslationStrings.CaptionError), new Guid(TranslationGuids.PopupMessageErrorBackUp)));
            }
        }

        #endregion

        #endregion

        #region Events

        /// <summary>Event handler to block view while another view is working.</summary>
        /// <param name="e">the parameters of the event.</param>
        private void BackupOrRestoreInProgress(BackupOrRestoreInProgressEventArgs e)
        {
            // Every view model receives every in-progress event; only events for this drive's
            // channel and node lock or unlock the view.
            if (e == null)
            {
                return;
            }

            if (Drive == null)
            {
                return;
            }

            if (e.Channel != Drive.Channel)
            {
                return;
            }

            if (e.Node != Drive.DriveNode)
            {
                return;
            }

            // While a backup or restore runs on this drive the view cannot be closed and is
            // disabled, including in other views of the same drive.
            CanClose = !e.IsInProgress;
            DisableView(e.IsInProgress);
        }

        /// <summary>Event handler to request closing when the user is no longer verified.</summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Parameters of the event.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DriveViewUserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            // Only a change to unauthenticated asks for closing; regaining authentication does
            // nothing here.
            if (!e.IsUserAuthenticated)
            {
                EventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Publish(new DriveViewModelCloseRequestedEventArgs(GetType(), e.Drive));
            }
        }

        #endregion

        #region Private

        /// <summary>Connect to the drive of the provided channel and node.</summary>
        /// <param name="channel">The channel where the drive is connected.</param>
        /// <param name="node">The node of the drive.</param>
        private void AttachDrive(int channel, int node)
        {
            // Detaching first prevents handlers from being registered twice when the same view
            // model is reattached, for example after a NodeFound reconnect.
            DetachDrive();

            if (IsBluetoothDrive)
            {
                // Over Bluetooth the channel and node are ignored and the single attached
                // Bluetooth drive is used.
                Drive = (IUiDrive) driveService.AttachedBluetoothDrive;
            }
            else
            {
                Drive = driveService.GetDrive(channel, node);
            }

            if (Drive != null)
            {
                Drive.DriveNotification += DriveNotification;
                ((IAuthenticatedDrive) Drive).UserAuthenticationStateChanged += DriveViewUserAuthenticationStateChanged;
            }
        }

        /// <summary>Set the parameter source using the provided node and channel.</summary>
        /// <param name="channel">Communication channel.</param>
        /// <param name="node">The node of the drive.</param>
        private void SetParameterSource(int channel, int node)
        {
            // The old source is unhooked before being replaced so reconnects do not stack handlers
            // on the same source.
            if (ParameterSource != null)
            {
                ParameterSource.ConnectionChanged -= ParameterSourceConnectionChanged;
            }

            if (IsBluetoothDrive)
            {
                // When the Bluetooth connection has no active drive the parameter source is left
                // null.
                ParameterSource = (IDriveParameterSource) bluetoothConnection.ActiveDrive?.GetParameterSource();
            }
            else
            {
                ParameterSource = (IDriveParameterSource) Server.GetParameterSource(channel, node);
            }

            if (ParameterSource != null)
            {
                ParameterSource.ConnectionChanged += ParameterSourceConnectionChanged;
            }
        }

        /// <summary>Handles drive notifications.</summary>
        /// <param name="sender">Sender instance.</param>
        /// <param name="e">Event arguments containing drive notification info.</param>
        private void DriveNotification(object sender, DriveNotificationEventArgs e)
        {
            if (e?.Notification == null)
            {
                return;
            }

            // Only a change of user lock state matters here, since it can change which buttons are
            // enabled.
            if (e.Notification.UserLockStateChanged)
            {
                RefreshButtons();
                return;
            }
        }

        /// <summary>Event handler to deal with connection changes.</summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Parameters of the event.</param>
        private void ParameterSourceConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (View == null)
            {
                return;
            }

            // An acknowledged connection only toggles the view's active state without reattaching.
            if (e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                View.IsActive = e.IsConnected;
                return;
            }

            // When the node is found again the drive and its parameter source are rebuilt from the
            // current channel and node, since the earlier objects may no longer be live.
            if (e.EventType == ConnectionEventType.ParametersChanged && Drive != null)
            {
                AttachDrive(Drive.Channel, Drive.DriveNode);
                SetParameterSource(Drive.Channel, Drive.DriveNode);
            }
        }

        /// <summary>Subscribe to backup or restore events.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void subscribeToBackupOrRestoreChange()
        {
            EventAggregator.GetEvent<BackupOrRestoreInProgressEvent>().Subscribe(BackupOrRestoreInProgress);
        }

        #endregion
    }
}
