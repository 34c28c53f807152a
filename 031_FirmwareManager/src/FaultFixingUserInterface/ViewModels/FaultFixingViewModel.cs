using FirmwareManager.Common;
using FirmwareManager.Common.Models;
using FirmwareManager.Common.Providers;
using FirmwareManager.FaultFixingUserInterface.Models;
using FirmwareManager.FaultFixingUserInterface.Providers;
using FirmwareManager.FaultFixingUserInterface.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Common;
using Core.CustomWizard.Interfaces;
using Core.Fb14Reporting.Interfaces;
using Core.Fb14Reporting.Model;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.ViewModel;
using Core.Lib.ViewModel.Events;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Lib.UserControls.MessageWindowServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Windows;

namespace FirmwareManager.FaultFixingUserInterface.ViewModels
{
    internal class FaultFixingViewModel : BaseViewModel, IDriveViewModel
    {
        #region Events

        /// <summary>
        /// Signalizes that task finished.
        /// </summary>
        public event EventHandler<ProgressStateEventArgs> ServicePackUploadFinished;

        #endregion

        #region Private_Fields

        /// <summary>
        /// Object providing file path for backup file.
        /// </summary>
        private readonly IBackupFileNameProvider backupParameterFileNameProvider;

        /// <summary>
        /// Object that provides progress view model.
        /// </summary>
        private readonly IDeterminateProgressViewModelProvider determinateProgressViewModelProvider;

        /// <summary>
        /// Service sending email with failure information.
        /// </summary>
        private readonly IEmailService emailService;

        /// <summary>
        /// Event aggreagtor for loose coupling of various parts of firmware manager.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Object that launches Windows Explorer with backup file location.
        /// </summary>
        private readonly IExplorerLauncher explorerLauncher;

        /// <summary>
        /// Object that manages registration of fixing and backup failures.
        /// </summary>
        private readonly IFaultFixingFailureRegister faultFixingFailureRegister;

        /// <summary>
        /// Provider of FB14 support package.
        /// </summary>
        private readonly IFb14SupportPackageProvider fb14SupportPackageProvider;

        /// <summary>
        /// Used for file information.
        /// </summary>
        private readonly IFileSystem fileSystem;

        /// <summary>
        /// Creates firmware update reports.
        /// </summary>
        private readonly IFirmwareUpdateReportFactory firmwareReportFactory;

        /// <summary>
        /// Sends firmware update reports to FB14.
        /// </summary>
        private readonly IFirmwareUpdateSender firmwareUpdateSender;

        /// <summary>
        /// Provides wizard configuration at the moment of finished procedure.
        /// </summary>
        private readonly IFirmwareUpdateWizardConfigurationProvider firmwareUpdateWizardConfigurationProvider;

        /// <summary>
        /// Used to log info and error info.
        /// </summary>
        private readonly ICustomLogger logger;

        /// <summary>
        /// Service providing dialog windows with text.
        /// </summary>
        private readonly IMessageWindowService messageWindowService;

        /// <summary>
        /// Provides offline reports.
        /// </summary>
        private readonly IOfflineReportsProvider offlineReportsProvider;

        private IDeterminateProgressViewModel backupProgress;

        private bool backupSectionVisible;

        private bool canClose = true;

        private bool disposed;

        private IDriveService driveService;

        private string estimatedTime;

        private string faultFixingCompletedBackupFileLocation;

        private string faultFixingCompletedBackupInformation;

        private string faultFixingCompletedPart1;

        private string faultFixingCompletedPart2;

        private string faultFixingCompletedPart3;

        private string faultFixingCompletedPart4;

        private IDeterminateProgressViewModel faultFixingProgress;

        /// <summary>
        /// Object providing localization translations.
        /// </summary>
        private ILocalizationProvider localizationProvider;

        private string originalSoftwareVersion;

        private UpdateProcedureProgress procedureProgressState;

        private IServer server;

        /// <summary>
        /// Provides objects for handling task results.
        /// </summary>
        private ITaskResultHandler taskResultHandler;

        private FaultFixingView view;

        private FaultFixingProgressState wizardProgressState;

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultFixingViewModel"/> class.
        /// </summary>
        /// <param name="view"> View of Backup and FaultFixing plugin. </param>
        /// <param name="localizationProvider"> Object providing translations. </param>
        /// <param name="driveService"> Service providing instances of drives. </param>
        /// <param name="server"> Object holding all installed driveservice. </param>
        /// <param name="settingFaultFixingViewModel"> Back end of window for setting Backup and FaultFixing plugin. </param>
        /// <param name="determinateProgressViewModelProvider"> Provides instance of determinate progress viewmodel. </param>
        /// <param name="taskResultHandler"> Object that stores results of backup and faultfixing. </param>
        /// <param name="fb14SupportPackageProvider"> Provider of FB14 support package. </param>
        /// <param name="offlineReportsProvider"> Provides offline reports. </param>
        /// <param name="firmwareUpdateSender"> Sends firmware update reports to FB14. </param>
        /// <param name="firmwareUpdateReportFactory"> Creates firmware update reports. </param>
        /// <param name="firmwareUpdateWizardConfigurationProvider"> Provides wizard configuration. </param>
        /// <param name="messageWindowService"> Service providing dialog windows with text. </param>
        /// <param name="fileSystem"> Object used to file information. </param>
        /// <param name="logger"> Sends information and errors to log files. </param>
        /// <param name="emailSendingViewModel"> Viewmodel representing window for sending email with failure. </param>
        /// <param name="eventAggregator"> Event aggreagtor for loose coupling of various parts of firmware manager. </param>
        /// <param name="explorerLauncher"> Object that launches Windows Explorer with backup file location. </param>
        /// <param name="backupParameterFileNameProvider"> Object providing file path for backup file. </param>
        /// <param name="faultFixingFailureRegister"> Object that manages registration of fixing and backup failures. </param>
        /// <param name="emailService"> Service sending email with failure information. </param>
        public FaultFixingViewModel(
            FaultFixingView view,
            ILocalizationProvider localizationProvider,
            IDriveService driveService,
            IServer server,
            IFaultFixingSettingsViewModel settingFaultFixingViewModel,
            IDeterminateProgressViewModelProvider determinateProgressViewModelProvider,
            ITaskResultHandler taskResultHandler,
            IFb14SupportPackageProvider fb14SupportPackageProvider,
            IOfflineReportsProvider offlineReportsProvider,
            IFirmwareUpdateSender firmwareUpdateSender,
            IFirmwareUpdateReportFactory firmwareUpdateReportFactory,
            IFirmwareUpdateWizardConfigurationProvider firmwareUpdateWizardConfigurationProvider,
            IMessageWindowService messageWindowService,
            IFileSystem fileSystem,
            ICustomLogger logger,
            IEmailOnFailureViewModel emailSendingViewModel,
            IEventAggregator eventAggregator,
            IExplorerLauncher explorerLauncher,
            IBackupFileNameProvider backupParameterFileNameProvider,
            IFaultFixingFailureRegister faultFixingFailureRegister,
            IEmailService emailService)
        {
            this.faultFixingFailureRegister = faultFixingFailureRegister;
            this.server = server;
            this.driveService = driveService;
            this.view = view;
            this.determinateProgressViewModelProvider = determinateProgressViewModelProvider;
            this.taskResultHandler = taskResultHandler;
            this.localizationProvider = localizationProvider;
            this.fb14SupportPackageProvider = fb14SupportPackageProvider;
            this.offlineReportsProvider = offlineReportsProvider;
            this.firmwareUpdateSender = firmwareUpdateSender;
            firmwareReportFactory = firmwareUpdateReportFactory;
            this.firmwareUpdateWizardConfigurationProvider = firmwareUpdateWizardConfigurationProvider;
            this.messageWindowService = messageWindowService;
            this.fileSystem = fileSystem;
            this.logger = logger;
            this.eventAggregator = eventAggregator;
            this.explorerLauncher = explorerLauncher;
            this.backupParameterFileNameProvider = backupParameterFileNameProvider;
            this.emailService = emailService;

            if (view != null)
            {
                view.DataContext = this;
                view.IsActive = true;
                // The initial dispose delegate clears the DataContext before disposing.
                // AttachToDrive replaces this delegate with DisposeView.
                view.Dispose = () =>
                {
                    this.view.DataContext = null;
                    Dispose();

                    return null;
                };
                view.CanClose = () => CanClose;
            }

            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging += LocalizationProviderLanguageChanging;
            }

            EmailSendingViewModel = emailSendingViewModel;
            EmailSendingViewModel.EmailSendingCommand = new DelegateCommand(SendEmailAttachFiles);
            FaultFixingCompletedBackupFileLocationCommand = new DelegateCommand(FaultFixingCompletedBackupFileLocationClick);
            InitialInfoButton = new DelegateCommand(() =>
            {
                WizardProgressState = FaultFixingProgressState.Settings;
            });
            FaultFixingSettingsViewModel = settingFaultFixingViewModel;
            FaultFixingSettingsViewModel.Initialize(backupParameterFileNameProvider);
            FaultFixingSettingsViewModel.SettingsButton = new DelegateCommand(() =>
                {
                    // Closing is blocked from the moment the procedure starts until the result
                    // dialog is closed.
                    CanClose = false;
                    WizardProgressState = FaultFixingProgressState.FaultFixing;
                    taskResultHandler.StartProcedure(true);

                    // With automatic backup enabled, only the backup starts here; the upload is
                    // started by the backup handler after a successful backup. Without it, the
                    // upload starts at once and the backup section is hidden.
                    if (FaultFixingSettingsViewModel.AutomaticBackup)
                    {
                        ProcedureProgressState = UpdateProcedureProgress.BackupInProgress;
                        BackupSectionVisible = true;
                        BackupProgress.StartWork();
                    }
                    else
                    {
                        ProcedureProgressState = UpdateProcedureProgress.UpdateInProgress;
                        BackupSectionVisible = false;
                        FaultFixingProgress.StartWork();
                    }
                });
            FaultFixingSettingsViewModel.SetLocalizationBackupFileCommand = new DelegateCommand(backupParameterFileNameProvider.SelectPath);
            InitializeDataWindowFaultFixingCompletedView();
        }
        #endregion

        #region Private_Events

        /// <summary>
        /// Publishes message to subscribers about finishing servicepack upload.
        /// </summary>
        /// <param name="progressState"> Progress state of the finished procedure. </param>
        private void PublishFirmwareUploadFinishedEvent(ProgressState progressState)
        {
            ServicePackUploadFinished?.Invoke(this, new ProgressStateEventArgs(progressState));
        }
        #endregion

        #region Public_Properties

        /// <summary>
        /// Gets a value indicating whether backup is enabled.
        /// </summary>
        public bool BackupEnabled { get; internal set; } = true;

        /// <summary>
        /// Gets backup progress viewmodel.
        /// Viewmodel holds information on progress of parameter backup.
        /// </summary>
        public IDeterminateProgressViewModel BackupProgress
        {
            get => backupProgress;
            set
            {
                backupProgress = value;
                NotifyPropertyChanged(nameof(BackupProgress));
            }
        }

        public bool BackupSectionVisible
        {
            get => backupSectionVisible;
            set
            {
                // Change notification and HandleBackupSectionVisible run even when the value is
                // unchanged, so setting true again refreshes the backup texts.
                if (backupSectionVisible != value)
                {
                    backupSectionVisible = value;
                }

                NotifyPropertyChanged(nameof(BackupSectionVisible));
                HandleBackupSectionVisible();
            }
        }

        public bool CanClose
        {
            get => canClose;
            set
            {
                if (value == canClose)
                {
                    return;
                }

                canClose = value;
                NotifyPropertyChanged(nameof(CanClose));
            }
        }

        /// <summary>
        /// Gets drive connected to firmware.
        /// </summary>
        public IUiDrive Drive { get; private set; }

        /// <summary>
        /// Gets serial number of connected drive.
        /// </summary>
        public string DriveSerialNumber { get; private set; }

        /// <summary>
        /// Gets viewmodel representing window for sending email with failure.
        /// </summary>
        public IEmailOnFailureViewModel EmailSendingViewModel { get; private set; }

        /// <summary>
        /// Gets estimated time of firmware update.
        /// </summary>
        public string EstimatedTime
        {
            get => estimatedTime;
            set
            {
                estimatedTime = value;
                NotifyPropertyChanged(nameof(EstimatedTime));
            }
        }

        /// <summary>
        /// Gets text describing location of backup parameter file.
        /// </summary>
        public string FaultFixingCompletedBackupFileLocation
        {
            get => faultFixingCompletedBackupFileLocation;
            set
            {
                if (faultFixingCompletedBackupFileLocation == value)
                {
                    return;
                }

                faultFixingCompletedBackupFileLocation = value;
                NotifyPropertyChanged(nameof(FaultFixingCompletedBackupFileLocation));
            }
        }

        /// <summary>
        /// Gets command opening the location of the backup parameter file.
        /// </summary>
        public DelegateCommand FaultFixingCompletedBackupFileLocationCommand { get; internal set; }

        /// <summary>
        /// Gets backup file information.
        /// </summary>
        public string FaultFixingCompletedBackupInformation
        {
            get => faultFixingCompletedBackupInformation;
            private set
            {
                if (faultFixingCompletedBackupInformation == value)
                {
                    return;
                }

                faultFixingCompletedBackupInformation = value;
                NotifyPropertyChanged(nameof(FaultFixingCompletedBackupInformation));
            }
        }

        /// <summary>
        /// Gets or sets text before date on view displayed after firmware procedure completed.
        /// </summary>
        public string FaultFixingCompletedPart1
        {
            get => faultFixingCompletedPart1;
            set
            {
                faultFixingCompletedPart1 = value;
                NotifyPropertyChanged(nameof(FaultFixingCompletedPart1));
            }
        }

        /// <summary>
        /// Gets or sets  text after date on view displayed after firmware procedure completed.
        /// </summary>
        public string FaultFixingCompletedPart2
        {
            get => faultFixingCompletedPart2;
            set
            {
                faultFixingCompletedPart2 = value;
                NotifyPropertyChanged(nameof(FaultFixingCompletedPart2));
            }
        }

        /// <summary>
        /// Gets text before time to finish on view displayed after firmware procedure completed.
        /// </summary>
        public string FaultFixingCompletedPart3
        {
            get => faultFixingCompletedPart3;
            set
            {
                faultFixingCompletedPart3 = value;
                NotifyPropertyChanged(nameof(FaultFixingCompletedPart3));
            }
        }

        /// <summary>
        /// Gets text after time to finish on view displayed after firmware procedure completed.
        /// </summary>
        public string FaultFixingCompletedPart4
        {
            get => faultFixingCompletedPart4;
            set
            {
                faultFixingCompletedPart4 = value;
                NotifyPropertyChanged(nameof(FaultFixingCompletedPart4));
            }
        }

        /// <summary>
        /// Gets faultFixing progress viewmodel.
        /// Viewmodel holds information on progress of firmware upload.
        /// </summary>
        public IDeterminateProgressViewModel FaultFixingProgress
        {
            get => faultFixingProgress;
            set
            {
                faultFixingProgress = value;
                NotifyPropertyChanged(nameof(FaultFixingProgress));
            }
        }

        /// <summary>
        /// Gets ViewModel for Backup and FaultFixing Setting plugin.
        /// </summary>
        public IFaultFixingSettingsViewModel FaultFixingSettingsViewModel { get; set; }

        /// <summary>
        /// Gets update information.
        /// </summary>
        public FirmwareInfoAndPath FirmwareInfo { get; private set; } = FirmwareInfoAndPath.Empty;

        /// <summary>
        /// Gets command switching the wizard to settings.
        /// </summary>
        public DelegateCommand InitialInfoButton { get; set; }

        /// <summary>
        /// Gets a value indicating if there were not exceptions during execution that would set the firmware manager in an unrecoverable state.
        /// </summary>
        public bool IsValid { get; private set; } = true;

        /// <summary>
        /// Gets OriginalSoftwareVersion of drive.
        /// </summary>
        public string OriginalSoftwareVersion
        {
            get => originalSoftwareVersion;
            private set => originalSoftwareVersion = value;
        }

        /// <summary>
        /// Gets or sets progress of firmware procedure.
        /// </summary>
        public UpdateProcedureProgress ProcedureProgressState
        {
            get => procedureProgressState;
            set
            {
                procedureProgressState = value;
                NotifyPropertyChanged(nameof(ProcedureProgressState));
            }
        }

        public DelegateCommand SendEmailCommand { get; }

        /// <summary>
        /// Gets used storage in case of unloaded data.
        /// </summary>
        public string SerializedState => string.Empty;

        /// <summary>
        /// Gets view of created viewmodel.
        /// </summary>
        public IView View => view;

        /// <summary>
        /// Gets state of firmware upgrade.
        /// </summary>
        public FaultFixingProgressState WizardProgressState
        {
            get => wizardProgressState;
            set
            {
                wizardProgressState = value;
                NotifyPropertyChanged(nameof(WizardProgressState));
            }
        }

        #endregion

        #region Public_Methods

        /// <summary>Set for a drive reached over Bluetooth; this screen has no Bluetooth path of its own.</summary>
        public bool IsBluetoothDrive { get; set; }

        public void AttachToBluetoothDrive(int channel, int node) => AttachToDrive(channel, node);

        /// <summary>
        /// Attaches a drive to the viewmodel.
        /// </summary>
        /// <param name="driveNode">Drive node (odd/even) of drive to be attached.</param>
        /// <param name="channel">Channel of drive to be attached.</param>
        public void AttachToDrive(int channel, int driveNode)
        {
            // Any previously attached drive is detached first so that its event subscriptions do
            // not stay on the old drive.
            DetachDrive();

            Drive = driveService.GetDrive(channel, driveNode);
            // Every early return in this method sets IsValid to false and leaves the drive
            // partially wired. Handlers added before the return stay in place until DetachDrive
            // runs.
            if (Drive == null)
            {
                IsValid = false;
                return;
            }

            ((IAuthenticatedDrive)Drive).UserAuthenticationStateChanged += DriveUserAuthenticationStateChangedHandler;
            FirmwareInfo = fb14SupportPackageProvider.GetFirmware(Drive);

            // When no support package is found, a warning is shown and no progress view models are
            // created, so the procedure cannot start for this drive.
            if (FirmwareInfo == FirmwareInfoAndPath.Empty)
            {
                messageWindowService.Show(DialogType.Warning, new DialogConfiguration(
                    localizationProvider.GetTranslation("IDS_CustomWindow_ServicePackInformation_Title"),
                    localizationProvider.GetTranslation("IDS_CustomWindow_Information_ConfirmationButton"), Guid.Empty));
                IsValid = false;
                return;
            }

            backupParameterFileNameProvider.SetDefaultPath(Drive);
            // The default backup path must be set before the backup progress view model receives
            // the file name provider.
            BackupProgress = determinateProgressViewModelProvider.GetBackupProgressViewModel(Drive, backupParameterFileNameProvider, 1);
            Drive.ConnectionChanged += DriveConnectedToDriveViewModelDriveConnectionAttemptEvent;
            Drive.DriveConnectionFailure += DriveConnectedToDriveViewModelDriveConnectionFailure;
            FaultFixingProgress = determinateProgressViewModelProvider.GetFirmwareUploadProgressViewModel(Drive, FirmwareInfo, "IDS_Progress_FaultFixing", "IDS_CustomWindow_FaultUploadInformation_Estimated_Time", 7);

            // The progress handlers are subscribed only when both view models exist, because the
            // handlers dereference both of them.
            if (BackupProgress == null || FaultFixingProgress == null)
            {
                IsValid = false;
                return;
            }

            BackupProgress.PropertyChanged += BackupProgressPropertyChangedHandler;
            FaultFixingProgress.PropertyChanged += FaultFixingProgressProgressPropertyChangedHandler;

            var deviceInfoSerialNumber = Drive.GetDeviceInfo(Core.Lib.BaseClass.DevInfoCode.SERIAL)?.ValueString;
            DriveSerialNumber = deviceInfoSerialNumber;
            OriginalSoftwareVersion = Drive.DriveProperties?.SystemSoftwareVersion;

            // The view is active only while the server reports the drive at this channel and node
            // as connected. The dispose delegate is replaced so that disposing the view now calls
            // Dispose(true) directly.
            View.IsActive = server.DriveConnected(channel, driveNode);
            View.Dispose = DisposeView;
            InitializeDataWindowFaultFixingCompletedView();
        }

        /// <summary>
        /// Detaches current drive from the viewmodel.
        /// </summary>
        public void DetachDrive()
        {
            if (Drive == null)
            {
                return;
            }

            Drive.ConnectionChanged -= DriveConnectedToDriveViewModelDriveConnectionAttemptEvent;
            ((IAuthenticatedDrive)Drive).UserAuthenticationStateChanged -= DriveUserAuthenticationStateChangedHandler;
            Drive.DriveConnectionFailure -= DriveConnectedToDriveViewModelDriveConnectionFailure;
            Drive = null;
        }

        /// <summary>
        /// Handles messages when all tasks finish.
        /// </summary>
        protected internal void HandleFinishProcedureMessageWindowClosed(object sender, EventArgs e)
        {
            // The handler removes itself first, so the outcome is processed once for each dialog
            // that OnFinishProcedure shows, even if the message service is reused for other
            // dialogs later.
            messageWindowService.Closed -= HandleFinishProcedureMessageWindowClosed;

            DialogType dialogType = taskResultHandler.DialogTypeDeduced;
            // Closing the result dialog returns the procedure to Ready and allows the window to
            // close again. This undoes the CanClose = false that was set when the procedure
            // started.
            ProcedureProgressState = UpdateProcedureProgress.Ready;
            CanClose = true;

            // Any outcome other than Error, including warnings, counts as success: the report is
            // sent with succeeded = true and subscribers receive Succeeded.
            if (dialogType != DialogType.Error)
            {
                WizardProgressState = FaultFixingProgressState.Done;
                SendFirmwareUpdateReport(true);
                PublishFirmwareUploadFinishedEvent(ProgressState.Succeeded);

                return;
            }

            // On the first upload failure that has a log file, the failure is only registered and
            // subscribers receive NotStarted. The wizard stays where it is so the e-mail offer can be
            // used. CanSendFailureEmail checks the register before this call registers the
            // failure, so the next failure of the same drive takes the path below.
            if (CanSendFailureEmail())
            {
                if (Drive != null)
                {
                    faultFixingFailureRegister.Failed(Drive.Channel, Drive.DriveNode, DriveSerialNumber);
                }

                PublishFirmwareUploadFinishedEvent(ProgressState.NotStarted);

                return;
            }

            // Reached when an e-mail cannot be offered, for example after a repeated failure, a
            // backup failure, or an upload without a log file. The register entry for the drive is
            // cleared, so a later failure of that drive counts as first again.
            if (Drive != null)
            {
                faultFixingFailureRegister.Clear(Drive.Channel, Drive.DriveNode, DriveSerialNumber);
            }

            // Only this path moves the wizard to Failed and sends a failure report; subscribers
            // receive Failed.
            HandleProcedureFailure();
            PublishFirmwareUploadFinishedEvent(ProgressState.Failed);
        }

        /// <summary>
        /// Handle action when Finish button is pressed
        /// </summary>
        protected internal void OnFinishProcedure()
        {
            // The drive name is preferred for the dialog title, then the drive address. When no
            // drive is attached, the empty string keeps string.Format from failing.
            string fbTag = Drive?.Name ?? Drive?.DriveAddress ?? string.Empty;

            DialogConfiguration dialogConfiguration = new DialogConfiguration(
                string.Format(localizationProvider.GetTranslation("IDS_CustomWindow_FaultFixingInformation_Title"), fbTag),
                localizationProvider.GetTranslation("IDS_CustomWindow_Information_FinishInstallation_OKButton"), Guid.Empty,
                MessageBoxButton.OK,
                new Dictionary<MessageBoxResult, string> { { MessageBoxResult.OK, "IDS_Button_OK" } },
                string.Format(localizationProvider.GetTranslation("IDS_CustomWindow_FaultFixing_Subtitle"), "Fault Fixing"));

            // The default OK dialog is replaced only for Error outcomes. The title then depends on
            // whether a failure e-mail can be offered, using the same rule that
            // HandleFinishProcedureMessageWindowClosed applies when the dialog closes.
            if (taskResultHandler.DialogTypeDeduced == DialogType.Error)
            {
                if (!CanSendFailureEmail())
                {
                    dialogConfiguration = new DialogConfiguration(
                        string.Format(localizationProvider.GetTranslation("IDS_CustomWindow_FaultFixingFailed_Title"), fbTag),
                        localizationProvider.GetTranslation("IDS_CustomWindow_BackupFailed_help_guide"), Guid.Empty,
                        MessageBoxButton.OK,
                        new Dictionary<MessageBoxResult, string> { { MessageBoxResult.OK, "IDS_Button_OK" } },
                        string.Format(localizationProvider.GetTranslation("IDS_CustomWindow_FaultFixing_Subtitle"), "Fault Fixing"));
                }
                else
                {
                    dialogConfiguration = new DialogConfiguration(
                        string.Format(localizationProvider.GetTranslation("IDS_CustomWindow_FaultFixingFailed_SendEmail_Title"), fbTag),
                        localizationProvider.GetTranslation("IDS_CustomWindow_BackupFailed_help_guide"), Guid.Empty,
                        MessageBoxButton.OK,
                        new Dictionary<MessageBoxResult, string> { { MessageBoxResult.OK, "IDS_Button_OK" } },
                        localizationProvider.GetTranslation("IDS_CustomWindow_FaultFixingFailed_SendEmail_Subtitle"));
                }
            }

            // Removing the handler before adding it keeps a single subscription, even if
            // OnFinishProcedure runs twice before the dialog closes.
            messageWindowService.Closed -= HandleFinishProcedureMessageWindowClosed;
            messageWindowService.Closed += HandleFinishProcedureMessageWindowClosed;
            messageWindowService.Show(taskResultHandler.DialogTypeDeduced, dialogConfiguration, taskResultHandler.Results);
        }
        #endregion

        #region Protected_Methods

        /// <summary>
        /// Handles disposing all objects owned by class.
        /// </summary>
        /// <param name="disposing">Indicates whether resources are being disposed now.</param>
        protected override void Dispose(bool disposing)
        {
            // Dispose is idempotent. The view delegate and the initial dispose lambda can both
            // lead here.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                if (localizationProvider != null)
                {
                    localizationProvider.LanguageChanging -= LocalizationProviderLanguageChanging;
                    localizationProvider = null;
                }

                if (BackupProgress != null)
                {
                    BackupProgress.PropertyChanged -= BackupProgressPropertyChangedHandler;
                    BackupProgress.Dispose();
                    BackupProgress = null;
                }

                if (FaultFixingProgress != null)
                {
                    FaultFixingProgress.PropertyChanged -= FaultFixingProgressProgressPropertyChangedHandler;
                    FaultFixingProgress.Dispose();
                    FaultFixingProgress = null;
                }

                // View and view are the same object; the view is deactivated and unhooked before
                // its reference is dropped.
                if (View != null)
                {
                    View.IsActive = false;
                    View.Dispose = null;
                }

                if (view != null)
                {
                    view.DataContext = null;
                }

                view = null;
                DetachDrive();
                driveService = null;
                server = null;
                taskResultHandler = null;
            }

            disposed = true;
        }

        /// <summary>
        /// Handles changing state of user authentication.
        /// </summary>
        /// <param name="sender"> Class changing authentication state. </param>
        /// <param name="e"> Event information holding information about authentication state change. </param>
        protected void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            // Losing user authentication asks for this drive's view model to be closed; gaining
            // authentication is ignored.
            if (e.IsUserAuthenticated)
            {
                return;
            }

            eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Publish(new DriveViewModelCloseRequestedEventArgs(GetType(), e.Drive));
        }

        #endregion

        #region Private_Methods

        /// <summary>
        /// Handles disconnection of Drive.
        /// </summary>
        /// <param name="sender"> Sender of event was drive. </param>
        /// <param name="e"> Information if it was disconnection. </param>
        private void DriveConnectedToDriveViewModelDriveConnectionAttemptEvent(object sender, ConnectionChangedEventArgs e)
        {
            // The backup is cancelled only when the drive disconnects while the backup phase of
            // the fixing step is running. Connection changes at any other time, including during
            // the upload, are ignored here.
            if ((e is null) || (WizardProgressState != FaultFixingProgressState.FaultFixing) || (procedureProgressState != UpdateProcedureProgress.BackupInProgress) || e.IsConnected)
            {
                return;
            }

            BackupProgress.CancelButton.Execute();
        }

        /// <summary>
        /// Event handling drive connection failure.
        /// </summary>
        /// <param name="sender"> Sender of event was drive. </param>
        /// <param name="e"> Information about connection failure. </param>
        private void DriveConnectedToDriveViewModelDriveConnectionFailure(object sender, DriveConnectionFailureEventArgs e)
        {
            // Unlike the handler above, a connection failure cancels the backup regardless of any
            // connected flag, but only during the backup phase.
            if ((e is null) || (procedureProgressState != UpdateProcedureProgress.BackupInProgress) || (WizardProgressState != FaultFixingProgressState.FaultFixing))
            {
                return;
            }

            BackupProgress.CancelButton.Execute();
        }

        /// <summary>
        /// Handles change of localization provider language.
        /// </summary>
        /// <param name="sender"> Sender. </param>
        /// <param name="e"> Event information. </param>
        private void LocalizationProviderLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            InitializeDataWindowFaultFixingCompletedView();
        }

        /// <summary>
        /// Acquires path of log file of firmware upload.
        /// </summary>
        /// <param name="e">Progress viewmodel of firmware upload.</param>
        /// <returns>Path of log file, or empty string if there is no upload result.</returns>
        private static string AcquireFirmwareUploadResultMessage(object e)
        {
            if (e == null)
            {
                return string.Empty;
            }

            // HandlerResultValue is expected to be a FirmwareUploadResult. Any other type, or
            // null, gives an empty path instead of an exception.
            var getMessage = ((IDeterminateProgressViewModel)e).HandlerResultValue as FirmwareUpload.FirmwareUploadResult;

            return getMessage != null ? getMessage.LogFilePath : string.Empty;
        }

        /// <summary>
        /// Acquires failure message of firmware upload for reporting.
        /// </summary>
        /// <param name="e">Progress viewmodel of firmware upload.</param>
        /// <returns>Failure message, or empty string if upload succeeded or has no log file.</returns>
        private static string AcquireReportMessage(object e)
        {
            if (e == null)
            {
                return string.Empty;
            }

            // A failure message is returned only when the result also carries a log file path. A
            // failed upload without a log therefore produces an empty report message.
            if (string.IsNullOrEmpty(AcquireFirmwareUploadResultMessage(e)))
            {
                return string.Empty;
            }

            var getMessage = ((IDeterminateProgressViewModel)e).HandlerResultValue as FirmwareUpload.FirmwareUploadResult;

            return getMessage != null && !getMessage.Success ? getMessage.Message : string.Empty;
        }

        /// <summary>
        /// Checks if fix failed.
        /// </summary>
        /// <param name="e"> Information about progress of procedure. </param>
        /// <returns> Fix failed or not. </returns>
        private static bool CheckIfFixFailed(object e)
        {
            // Info is treated as a failure as well as Error. A warning-level result still counts
            // as a failed fix here, even though the dialog logic treats non-Error outcomes as
            // success.
            if (((IDeterminateProgressViewModel)e).ProgressState == ProgressState.Failed || ((IDeterminateProgressViewModel)e).ProgressState == ProgressState.Failed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get description of drive board and software.
        /// </summary>
        /// <returns> Message with serial number and software version of the drive. </returns>
        private string GetBatteryExchangeFailureMessage()
        {
            // Missing serial number or software version is logged as <UNKNOWN> so that the message
            // format stays constant.
            string board = string.IsNullOrEmpty(DriveSerialNumber) ? "<UNKNOWN>" : DriveSerialNumber;
            string software = string.IsNullOrEmpty(OriginalSoftwareVersion) ? "<UNKNOWN>" : OriginalSoftwareVersion;

            return string.Format("[b]Exchanging of a battery failed. Software on board is lesser than recommended version of the software.[/b][board {0} software {1}]", board, software);
        }

        /// <summary>
        /// Get faultfixing reason.
        /// </summary>
        private Reason GetFailReason()
        {
            // Backup is checked first, so if both tasks reached a failure state the backup is
            // reported. If neither did, Backup is still returned as the fallback reason.
            if (CheckIfFixFailed(BackupProgress))
            {
                return Reason.BackupFailed;
            }
            else if (CheckIfFixFailed(faultFixingProgress))
            {
                return Reason.UpdateFailed;
            }

            return Reason.BackupFailed;
        }

        /// <summary>
        /// Get name of the firmware file.
        /// </summary>
        /// <returns> File name of firmware, or empty string if the file does not exist. </returns>
        private string GetFirmwareFileName()
        {
            string path = FirmwareInfo?.Path;
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            // A path that no longer exists on disk gives an empty name, which the log shows as
            // <UNKNOWN>.
            if (!fileSystem.File.Exists(FirmwareInfo.Path))
            {
                return string.Empty;
            }
            else
            {
                return fileSystem.Path.GetFileName(FirmwareInfo.Path);
            }
        }

        /// <summary>
        /// Handles procedure that failed without offering failure email.
        /// </summary>
        private void HandleProcedureFailure()
        {
            WizardProgressState = FaultFixingProgressState.Failed;
            Reason reason = GetFailReason();
            string message = string.Empty;

            if (reason == Reason.BackupFailed)
            {
                message = "Fault Fixing data: backup failure.";
            }
            else
            {
                message = "Fault Fixing data: fault fixing failure.";
            }

            EmailSendingViewModel.ConfigureTextProperties("IDS_Email_FaultFixing_Title", message, "IDS_Email_FaultFixing_Description");
            SendFirmwareUpdateReport(false, reason);
        }

        /// <summary>
        /// Checks whether the failure is registered for the first time and its log can be sent.
        /// </summary>
        /// <returns> True if failure email can be sent. </returns>
        private bool CanSendFailureEmail()
        {
            // When no drive is attached the register cannot be checked, so only the upload
            // conditions below decide.
            if (Drive != null && faultFixingFailureRegister.AlreadyFailed(Drive.Channel, Drive.DriveNode, DriveSerialNumber))
            {
                return false;
            }

            if (!CheckIfFixFailed(FaultFixingProgress))
            {
                return false;
            }

            if (string.IsNullOrEmpty(AcquireFirmwareUploadResultMessage(FaultFixingProgress)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes result of backup to log.
        /// </summary>
        private void LogBackupResult()
        {
            string driveDescription = GetBatteryExchangeFailureMessage();

            if (BackupProgress.ProgressState != ProgressState.Succeeded)
            {
                string errorMessage = "Backup failed: " + driveDescription;
                logger.Error(errorMessage);
                return;
            }

            string backupPath = "  Parameter file path: " + backupParameterFileNameProvider.Path;
            string infoMessage = "Backup succeeded: " + driveDescription + " " + backupPath;
            logger.Info(infoMessage);
        }

        /// <summary>
        /// Writes result of fault fixing to log.
        /// </summary>
        private void LogFaultFixingResult()
        {
            string driveDescription = GetBatteryExchangeFailureMessage();
            var uploadResult = FaultFixingProgress.HandlerResultValue as FirmwareUpload.FirmwareUploadResult;
            string firmwareFileName = GetFirmwareFileName();
            string servicePack = "ServicePack: " + (string.IsNullOrEmpty(firmwareFileName) ? "<UNKNOWN>" : firmwareFileName);

            if (FaultFixingProgress.ProgressState == ProgressState.Succeeded)
            {
                string infoMessage = "Fault fixing succeeded: " + driveDescription + " " + servicePack;
                logger.Info(infoMessage);
                return;
            }

            string error = "Error: ";
            // An empty or missing upload message is logged as <UNKNOWN>, and line breaks are
            // flattened so the error stays on one log line.
            if (string.IsNullOrEmpty(uploadResult?.Message))
            {
                error = error + "<UNKNOWN>";
            }
            else
            {
                error = error + uploadResult.Message.Replace("\n", " ");
            }

            string errorMessage = string.Concat(new[] { "Fault fixing failed: ", driveDescription, " ", servicePack, " ", error });
            logger.Error(errorMessage);
        }

        /// <summary>
        /// Show backup information when backup section is visible.
        /// </summary>
        private void HandleBackupSectionVisible()
        {
            if (BackupSectionVisible)
            {
                FaultFixingCompletedBackupInformation = localizationProvider.GetTranslation("IDS_FaultFixing_ActionCompleted_BackupInformation");
                FaultFixingCompletedBackupFileLocation = localizationProvider.GetTranslation("IDS_DriveViewExtension_BackupParameter_NotAutomaticSave");
            }
        }

        /// <summary>
        /// Initialize data for WindowFaultFixingCompletedView.
        /// </summary>
        private void InitializeDataWindowFaultFixingCompletedView()
        {
            // The estimated time passed to the format string is fixed at 8, whatever value is
            // given to the upload progress view model.
            EstimatedTime = string.Format(localizationProvider.GetTranslation("IDS_CustomWindow_Estimated_Time"), 8);
            FaultFixingCompletedPart1 = localizationProvider.GetTranslation("IDS_FaultFixing_ActionCompleted_SuccessDate_part1");
            FaultFixingCompletedPart2 = localizationProvider.GetTranslation("IDS_FaultFixing_ActionCompleted_SuccessDate_part2");
            FaultFixingCompletedPart3 = localizationProvider.GetTranslation("IDS_FaultFixing_ActionCompleted_backup_success_part3");
            FaultFixingCompletedPart4 = localizationProvider.GetTranslation("IDS_FaultFixing_ActionCompleted_backup_success_part4");
            // Called on every language change, so the backup texts are translated again when the
            // section is visible.
            HandleBackupSectionVisible();
        }

        /// <summary>
        /// Disposes the viewmodel when the view is disposed.
        /// </summary>
        private object DisposeView()
        {
            Dispose(true);
            return null;
        }

        /// <summary>
        /// Handles property changes in viewmodel for backup.
        /// </summary>
        /// <param name="sender"> Object that raised the event. </param>
        /// <param name="e"> Parameters of the event. </param>
        private void BackupProgressPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Only ProgressState changes that arrive while the backup phase is current are acted
            // on; this keeps a late or repeated notification from restarting the upload or
            // finishing the procedure a second time.
            if (e.PropertyName != "ProgressState" || ProcedureProgressState != UpdateProcedureProgress.BackupInProgress)
            {
                return;
            }

            // InProgress and None are not final states, so nothing is logged or recorded until the
            // backup reaches a final state.
            if (BackupProgress.ProgressState == ProgressState.InProgress || BackupProgress.ProgressState == ProgressState.NotStarted)
            {
                return;
            }

            LogBackupResult();
            taskResultHandler.AppendTaskResult(BackupProgress, "IDS_Progress_Backup");

            // A successful backup hands over to the upload. ProcedureProgressState is switched
            // before StartWork so that the upload handler's phase check already passes when the
            // upload raises its first ProgressState change.
            if (BackupProgress.ProgressState == ProgressState.Succeeded)
            {
                ProcedureProgressState = UpdateProcedureProgress.UpdateInProgress;
                FaultFixingProgress.StartWork();
                return;
            }

            // Any other final backup state ends the whole procedure without starting the upload.
            // FinishProcedure runs before OnFinishProcedure because the dialog reads
            // DialogTypeDeduced and Results from the task result handler.
            taskResultHandler.FinishProcedure();
            OnFinishProcedure();
        }

        /// <summary>
        /// Handles property changes in viewmodel for firmwareloader.
        /// </summary>
        /// <param name="sender"> Object that raised the event. </param>
        /// <param name="e"> Parameters of the event. </param>
        private void FaultFixingProgressProgressPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Only reacts while the upload phase is current, so ProgressState changes raised
            // before the backup has handed over are ignored.
            if (e.PropertyName != "ProgressState" || ProcedureProgressState != UpdateProcedureProgress.UpdateInProgress)
            {
                return;
            }

            if (FaultFixingProgress.ProgressState == ProgressState.InProgress || FaultFixingProgress.ProgressState == ProgressState.NotStarted)
            {
                return;
            }

            // The upload is the last task, so every final upload state appends its result and
            // finishes the procedure, whether it succeeded or failed.
            LogFaultFixingResult();
            taskResultHandler.AppendTaskResult(FaultFixingProgress, "IDS_Progress_FaultFixing");
            taskResultHandler.FinishProcedure();
            OnFinishProcedure();
        }

        /// <summary>
        /// Filling out email and sending it with attachment for specific failure appeared in firmwaremanager execution.
        /// </summary>
        private void SendEmailAttachFiles()
        {
            emailService.AttachCustomFile(AcquireFirmwareUploadResultMessage(faultFixingProgress));

            // The backup parameter file is attached only when automatic backup was chosen. The
            // upload log path is attached in every case, even if it is empty.
            if (FaultFixingSettingsViewModel.AutomaticBackup)
            {
                emailService.AttachCustomFile(backupParameterFileNameProvider.Path);
            }

            emailService.LogCustomInfo(localizationProvider.GetTranslation("IDS_Email_AttachingFile"), DriveSerialNumber);
            emailService.SetSubject("Failure of Backup and FaultFixing plugin");
            emailService.SendEmail();
        }

        /// <summary>
        /// Opens location of backup parameter file in Windows Explorer.
        /// </summary>
        private void FaultFixingCompletedBackupFileLocationClick()
        {
            string backupPath = backupParameterFileNameProvider.Path;

            // Explorer is opened only for an existing file; an empty or missing path shows an
            // error dialog instead.
            if (!string.IsNullOrEmpty(backupPath) && fileSystem.File.Exists(backupPath))
            {
                explorerLauncher.Start(backupPath);
                return;
            }

            messageWindowService.Show(DialogType.Error, new DialogConfiguration(
                localizationProvider.GetTranslation("IDS_DriveViewExtension_BackupParameter_FileNotFound_Title"),
                localizationProvider.GetTranslation("IDS_DriveViewExtension_BackupParameter_FileNotFound_Message"), Guid.Empty));
        }

        /// <summary>
        /// Sends firmware update report; stores it as offline report when sending fails.
        /// </summary>
        /// <param name="succeeded"> Indicates whether the procedure succeeded. </param>
        /// <param name="reason"> Reason of the failure. </param>
        private async void SendFirmwareUpdateReport(bool succeeded, Reason reason = Reason.Unknown)
        {
            FirmwareUpdateReport report = firmwareReportFactory.Create(succeeded, OriginalSoftwareVersion, OriginalSoftwareVersion, GetFirmwareFileName(), true, reason, AcquireReportMessage(FaultFixingProgress), DriveSerialNumber);
            DIBDriveStructure dibData = DIBDriveStructure.Factory.Create(DriveSerialNumber, report);
            // The report and the configuration are built before sending, so an offline copy holds
            // the same data that was sent.
            var configuration = firmwareUpdateWizardConfigurationProvider.LoadTemplate();

            // Only a false result from Send stores the report offline for a later attempt. Both
            // creation and modified dates are set to the local time of the failure.
            if (!await firmwareUpdateSender.Send(report))
            {
                offlineReportsProvider.Save(new OfflineReport
                {
                    DibData = dibData,
                    Configuration = configuration,
                    CreationDate = DateTime.Now,
                    ModifiedDate = DateTime.Now
                });
            }
        }

        #endregion
    }
}
