/*
 * Runs a firmware update of one connected drive as a Stateless state machine: an optional backup
 * of the drive parameters, the firmware upload, and an optional restore of that backup. The user's
 * BackupCreationDecision travels with the Started and FirmwareUploaded triggers, and guards use it
 * to choose the path through the states. Each working state starts its progress view model and
 * waits for that model's first ProgressState change to fire the next trigger. After the upload,
 * the drive is found again by node and serial port and re-attached before any restore. Results
 * appear in a message window, and closing it sends an update report on failures and publishes a
 * finished event, except after a backup failure, which resets the machine instead.
 */
using Core.Common;
using Core.Fb14Reporting.Model;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Files.Dialog;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.ViewModel;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using Core.Lib.UserControls.MessageWindowServices;
using FirmwareManager.Common;
using FirmwareManager.Common.Models;
using FirmwareManager.Common.Providers;
using FirmwareManager.FirmwareUpload;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Stateless;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Linq;
using System.Windows;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Bound to the upload view: commands start or cancel the run, and text, visibility and
    /// progress properties raise change notifications for the UI.
    /// </summary>
    public class UploadingProcessViewModel : BaseViewModel, IUploadingProcessViewModel
    {
        private readonly IDeterminateProgressViewModelProvider _determinateProgressViewModelProvider;
        private readonly IDialogTypeDeducer _dialogTypeDeducer;
        private readonly IDriveService _driveService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFileSystem _fileSystem;
        private readonly IFirmwareUpdateReportFactory _firmwareUpdateReportFactory;
        private readonly IFirmwareUpdateReportsService _firmwareUpdateReportsService;
        private readonly IFolderBrowserDialogService _folderBrowserDialogService;
        private readonly ICustomLogger _logger;
        private readonly ISerialPortProvider _serialPortProvider;
        private readonly IUserAuthenticationLogOnUIProcess _userAuthenticationLogOnUIProcess;
        private readonly DelegateCommand _cancelProcedureCommand;
        private readonly DelegateCommand _startProcedureCommand;
        /// <summary>
        /// The user's choice. It becomes AlreadyCreated when the upload state is entered after a
        /// successful backup, and it decides which transitions and which time estimates apply.
        /// </summary>
        private BackupCreationDecision _backupAndRestoreSelected;
        private string _cancelProcedureButtonText;
        private string _createBackupAndRestoreParametersText;
        private IUiDriveContainer _drive;
        /// <summary>
        /// Filled from the drive's SERIAL device-info value, or empty if that is missing. It is
        /// passed as the last argument of every update report.
        /// </summary>
        private string _driveFirmwareName;
        private string _estimatedOperationTime;
        /// <summary>
        /// Parameterised form of FirmwareUploaded. The decision it carries is what the
        /// UploadingFirmware guards test to choose between restoring and going straight to Summary.
        /// </summary>
        private StateMachine<UploadingProcessState, UploadingProcessTrigger>.TriggerWithParameters<BackupCreationDecision> _firmwareUploadedTrigger;
        private ILocalizationProvider _localizationProvider;
        private string _driveFirmwareVersion;
        private bool _procedureProgressVisible;
        /// <summary>
        /// Parameterised form of Started. OnStart fires it with the current choice, and the
        /// NotStarted guards route on that value.
        /// </summary>
        private StateMachine<UploadingProcessState, UploadingProcessTrigger>.TriggerWithParameters<BackupCreationDecision> _processStartedTrigger;
        private FirmwareInfoAndPath _firmwareInfo;
        private string _selectLocationForBackupText;
        /// <summary>
        /// Set by Initialize and attached to every abort and finished event this instance
        /// publishes.
        /// </summary>
        private Guid _sharedViewModelIdentifier;
        private string _startProcedureButtonText;
        private IFileSelectorViewModel _fileSelectorViewModel;
        private IProgressBarStackItemViewModel _firmwareUploadViewModel;
        private IBulletPointListViewModel _notesBeforeTheProcedure;
        private IBulletPointListViewModel _notesDuringTheProcedure;
        private IBackupFileNameProvider _parametersBackupPathManager;
        private IProgressBarStackItemViewModel _parametersBackupViewModel;
        private IProgressBarStackItemViewModel _parametersRestoreViewModel;
        private IProgressBarsStackControlViewModel _progressBarsStackControlViewModel;
        /// <summary>
        /// Captured in InitializeProcess together with the node. IsSameDrive compares both to find
        /// the drive again after the upload detaches it.
        /// </summary>
        private ComPort _driveComPort;
        private int _driveNode;
        private IMessageWindowService _messageWindowService;
        /// <summary>
        /// Built once in InitializeStateMachine and starts in NotStarted. The setter is open so the
        /// machine can be replaced, but the trigger fields stay bound to the first one.
        /// </summary>
        private StateMachine<UploadingProcessState, UploadingProcessTrigger> _stateMachine;

        /// <summary>
        /// Every dependency must be non-null. The order of the Initialize calls matters, as the
        /// notes below explain.
        /// </summary>
        public UploadingProcessViewModel(ICustomLogger logger, IEventAggregator eventAggregator, ILocalizationProvider localizationProvider, IFileSelectorViewModel fileSelectorViewModel, IFolderBrowserDialogService folderBrowserDialogService, IDeterminateProgressViewModelProvider determinateProgressViewModelProvider, IBackupFileNameProvider backupParameterFileNameProvider, IUserAuthenticationLogOnUIProcess userAuthenticationLogOnUIProcess, IFirmwareUpdateReportFactory firmwareUpdateReportFactory, IFirmwareUpdateReportsService firmwareUpdateReportsService, IFileSystem fileSystem, IMessageWindowService messageWindowService, ISerialPortProvider serialPortProvider, IDriveService driveService, IDialogTypeDeducer dialogTypeDeducer)
        {
            _logger = logger;
            _eventAggregator = eventAggregator;
            _localizationProvider = localizationProvider;
            _folderBrowserDialogService = folderBrowserDialogService;
            _determinateProgressViewModelProvider = determinateProgressViewModelProvider;
            _userAuthenticationLogOnUIProcess = userAuthenticationLogOnUIProcess;
            _firmwareUpdateReportFactory = firmwareUpdateReportFactory;
            _firmwareUpdateReportsService = firmwareUpdateReportsService;
            _fileSystem = fileSystem;
            _serialPortProvider = serialPortProvider;
            _driveService = driveService;
            _dialogTypeDeducer = dialogTypeDeducer;
            MessageWindowService = messageWindowService;
            FileSelectorViewModel = fileSelectorViewModel;
            ParametersBackupPathManager = backupParameterFileNameProvider;
            // Runs before the progress bars exist. InitializeText already computes the estimate,
            // and the null-conditional reads in EstimatedTimeInMinutes turn the missing bars into
            // 0.
            InitializeLocalization();
            // Built before the commands so that OnStart always has a machine to fire on.
            InitializeStateMachine();
            // Reads ParametersBackupPathManager, which is assigned above, for the starting folder.
            InitializeFileSelector();
            InitializeNotes();
            InitializeProgressBars();
            _startProcedureCommand = new DelegateCommand(OnStart);
            _cancelProcedureCommand = new DelegateCommand(OnCancel);
        }

        public BackupCreationDecision BackupAndRestoreSelected
        {
            get => _backupAndRestoreSelected;
            // A new value changes which steps count toward the estimate, so the estimate is
            // recomputed before the change is announced.
            set
            {
                if (_backupAndRestoreSelected == value)
                {
                    return;
                }

                _backupAndRestoreSelected = value;
                UpdateEstimatedOperationTime();
                NotifyPropertyChanged(nameof(BackupAndRestoreSelected));
            }
        }

        public string CancelProcedureButtonText
        {
            get => _cancelProcedureButtonText;
            private set
            {
                if (_cancelProcedureButtonText == value)
                {
                    return;
                }

                _cancelProcedureButtonText = value;
                NotifyPropertyChanged(nameof(CancelProcedureButtonText));
            }
        }

        public DelegateCommand CancelProcedureCommand
        {
            get => _cancelProcedureCommand;
        }

        public string CreateBackupAndRestoreParametersText
        {
            get => _createBackupAndRestoreParametersText;
            private set
            {
                if (_createBackupAndRestoreParametersText == value)
                {
                    return;
                }

                _createBackupAndRestoreParametersText = value;
                NotifyPropertyChanged(nameof(CreateBackupAndRestoreParametersText));
            }
        }

        public string EstimatedOperationTime
        {
            get => _estimatedOperationTime;
            private set
            {
                if (_estimatedOperationTime == value)
                {
                    return;
                }

                _estimatedOperationTime = value;
                NotifyPropertyChanged(nameof(EstimatedOperationTime));
            }
        }

        public IFileSelectorViewModel FileSelectorViewModel
        {
            get => _fileSelectorViewModel;
            protected internal set => _fileSelectorViewModel = value;
        }

        public IProgressBarStackItemViewModel FirmwareUploadViewModel
        {
            get => _firmwareUploadViewModel;
            protected internal set => _firmwareUploadViewModel = value;
        }

        /// <summary>
        /// False in NotStarted, Failed and Summary, and true in any other state, such as
        /// CreatingBackup, UploadingFirmware and RestoringParameters.
        /// </summary>
        public bool IsProcessRunning => StateMachine.State != UploadingProcessState.NotStarted && StateMachine.State != UploadingProcessState.Failed && StateMachine.State != UploadingProcessState.Summary;

        public IBulletPointListViewModel NotesBeforeTheProcedure
        {
            get => _notesBeforeTheProcedure;
            private set => _notesBeforeTheProcedure = value;
        }

        public IBulletPointListViewModel NotesDuringTheProcedure
        {
            get => _notesDuringTheProcedure;
            private set => _notesDuringTheProcedure = value;
        }

        public IBackupFileNameProvider ParametersBackupPathManager
        {
            get => _parametersBackupPathManager;
            protected internal set => _parametersBackupPathManager = value;
        }

        public IProgressBarStackItemViewModel ParametersBackupViewModel
        {
            get => _parametersBackupViewModel;
            protected internal set => _parametersBackupViewModel = value;
        }

        public IProgressBarStackItemViewModel ParametersRestoreViewModel
        {
            get => _parametersRestoreViewModel;
            protected internal set => _parametersRestoreViewModel = value;
        }

        public bool ProcedureProgressVisible
        {
            get => _procedureProgressVisible;
            set
            {
                if (_procedureProgressVisible == value)
                {
                    return;
                }

                _procedureProgressVisible = value;
                NotifyPropertyChanged(nameof(ProcedureProgressVisible));
            }
        }

        public IProgressBarsStackControlViewModel ProgressBarsStackControlViewModel
        {
            get => _progressBarsStackControlViewModel;
            private set => _progressBarsStackControlViewModel = value;
        }

        public string SelectLocationForBackupText
        {
            get => _selectLocationForBackupText;
            private set
            {
                if (_selectLocationForBackupText == value)
                {
                    return;
                }

                _selectLocationForBackupText = value;
                NotifyPropertyChanged(nameof(SelectLocationForBackupText));
            }
        }

        public string StartProcedureButtonText
        {
            get => _startProcedureButtonText;
            private set
            {
                if (_startProcedureButtonText == value)
                {
                    return;
                }

                _startProcedureButtonText = value;
                NotifyPropertyChanged(nameof(StartProcedureButtonText));
            }
        }

        public DelegateCommand StartProcedureCommand
        {
            get => _startProcedureCommand;
        }

        protected internal ComPort DriveComPort
        {
            get => _driveComPort;
            private set => _driveComPort = value;
        }

        protected internal int DriveNode
        {
            get => _driveNode;
            private set => _driveNode = value;
        }

        /// <summary>
        /// Sums the per-step estimates that the current choice runs. For example, with backup 3,
        /// upload 10 and restore 4: Create gives 3+10+4=17, AlreadyCreated gives 10+4=14 (no new
        /// backup, but a restore), and DoNotCreate gives 10. Any missing view model counts as 0.
        /// </summary>
        protected internal uint EstimatedTimeInMinutes
        {
            get
            {
                uint estimatedTimeInMinutes;

                estimatedTimeInMinutes = 0;

                if (BackupAndRestoreSelected == BackupCreationDecision.Create)
                {
                    estimatedTimeInMinutes += ParametersBackupViewModel?.DeterminateProgressViewModel?.EstimatedTime ?? 0;
                }

                estimatedTimeInMinutes += FirmwareUploadViewModel?.DeterminateProgressViewModel?.EstimatedTime ?? 0;

                // The restore counts for both Create and AlreadyCreated, because an existing
                // backup is still restored.
                if (BackupAndRestoreSelected != BackupCreationDecision.DoNotCreate)
                {
                    estimatedTimeInMinutes += ParametersRestoreViewModel?.DeterminateProgressViewModel?.EstimatedTime ?? 0;
                }
                
                return estimatedTimeInMinutes;
            }
        }

        protected internal IMessageWindowService MessageWindowService
        {
            get => _messageWindowService;
            set => _messageWindowService = value;
        }

        protected internal StateMachine<UploadingProcessState, UploadingProcessTrigger> StateMachine
        {
            get => _stateMachine;
            set => _stateMachine = value;
        }

        /// <summary>
        /// Only stores the identifier. It is not checked, so events published before this call
        /// carry Guid.Empty.
        /// </summary>
        public void Initialize(Guid sharedViewModelIdentifer)
        {
            _sharedViewModelIdentifier = sharedViewModelIdentifer;
        }

        /// <summary>
        /// Prepares one run for the given drive and firmware. It must be called before Start, since
        /// the progress view models and the drive reference used by the state handlers are created
        /// here.
        /// </summary>
        public void InitializeProcess(IUiDriveContainer driveContainer, FirmwareInfoAndPath firmwareInfo)
        {
            // A null container, drive or firmware record makes the call a no-op, and so does the
            // Empty record below. Anything from an earlier call stays in place.
            if (driveContainer != null && driveContainer.Drive != null && firmwareInfo != null)
            {
                if (firmwareInfo == FirmwareInfoAndPath.Empty)
                {
                    return;
                }
                _drive = driveContainer;
                _firmwareInfo = firmwareInfo;
                // The serial port and node are stored now because the upload detaches _drive. They
                // are the only keys IsSameDrive uses afterwards.
                DriveComPort = _serialPortProvider.GetSerialPort(_drive.Drive);
                DriveNode = _drive.Drive.DriveNode;
                _driveFirmwareName = (_drive.Drive.GetDeviceInfo(DevInfoCode.SERIAL)?.ValueString) ?? string.Empty;
                _driveFirmwareVersion = (_drive.Drive.DriveProperties?.SystemSoftwareVersion) ?? string.Empty;
                // If a backup already exists, the chosen folder is kept so the restore reads that
                // backup. Otherwise the default path for this drive is set and copied into the
                // file selector.
                if (BackupAndRestoreSelected != BackupCreationDecision.AlreadyCreated)
                {
                    ParametersBackupPathManager.SetDefaultPath(_drive.Drive);
                    FileSelectorViewModel.FilePath = ParametersBackupPathManager.Directory;
                }

                // Called last so the new progress view models use the folder settled just above.
                SetBackupAndRestoreViewModels(_drive.Drive, firmwareInfo);
            }
        }

        /// <summary>
        /// Maps a finished progress view model to its trigger by reference equality with the three
        /// stack items. Any ProgressState other than Succeeded counts as a failure. A model that
        /// matches none of them fires nothing.
        /// </summary>
        protected internal void FireTriggerBasedOnProgressViewModel(IDeterminateProgressViewModel progressViewModel)
        {
            if (progressViewModel == null)
            {
                return;
            }

            if (progressViewModel == ParametersBackupViewModel?.DeterminateProgressViewModel)
            {
                if (progressViewModel.ProgressState != ProgressState.Succeeded)
                {
                    StateMachine.Fire(UploadingProcessTrigger.BackupFailed);
                    return;
                }

                StateMachine.Fire(UploadingProcessTrigger.BackupCreated);
                return;
            }

            if (progressViewModel == FirmwareUploadViewModel?.DeterminateProgressViewModel)
            {
                if (progressViewModel.ProgressState != ProgressState.Succeeded)
                {
                    StateMachine.Fire(UploadingProcessTrigger.FirmwareUploadFailed);
                    return;
                }

                // The current choice goes with the trigger so the UploadingFirmware guards can
                // choose between RestoringParameters and Summary.
                StateMachine.Fire(_firmwareUploadedTrigger, BackupAndRestoreSelected);
                return;
            }

            if (progressViewModel == ParametersRestoreViewModel?.DeterminateProgressViewModel)
            {
                if (progressViewModel.ProgressState != ProgressState.Succeeded)
                {
                    StateMachine.Fire(UploadingProcessTrigger.ParametersRestoreFailed);
                    return;
                }

                StateMachine.Fire(UploadingProcessTrigger.ParametersRestored);
            }
        }

        /// <summary>
        /// Entry action of Failed when reached through BackupFailed. It drops the choice to
        /// DoNotCreate, which also lowers the estimate, and shows one failed row.
        /// MessageWindowClosed reports the failure and resets the machine.
        /// </summary>
        protected internal void OnBackupFailed()
        {
            BackupAndRestoreSelected = BackupCreationDecision.DoNotCreate;
            var taskResults = new List<TaskResult>
            {
                new TaskResult(_localizationProvider.GetTranslation("NO_LP_FOUND"), TaskResultState.Failed)
            };
            ShowDialogWindow(nameof(FirmwareManager.Resources.MessageWindowStrings.LP_UPLOAD_ABORTED_TITLE), nameof(FirmwareManager.Resources.MessageWindowStrings.LP_UPLOAD_ABORTED_PROCEDURE_CANCELLED), nameof(FirmwareManager.Resources.MessageWindowStrings.STATION_OPERATION_ABORTED_TEXT), taskResults, new EventHandler(MessageWindowClosed));
        }

        /// <summary>
        /// Fires no trigger, so the state machine stays where it is. Listeners of the abort event,
        /// matched by the shared identifier, decide what happens next.
        /// </summary>
        protected internal void OnCancel()
        {
            BackupAndRestoreSelected = BackupCreationDecision.DoNotCreate;
            _eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Publish(new IdentifiableEventArgs(_sharedViewModelIdentifier));
        }

        /// <summary>
        /// Reacts only to FilePath changes. The restore view model is rebuilt because it was
        /// created with the old backup path.
        /// </summary>
        protected internal void OnFileSelectorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null && e.PropertyName == nameof(FileSelectorViewModel.FilePath))
            {
                ParametersBackupPathManager.Directory = FileSelectorViewModel.FilePath;

                // The old restore model is disposed before it is replaced, because the stack item
                // keeps only the newest one.
                var restoreProgressViewModel = ParametersRestoreViewModel.DeterminateProgressViewModel;
                if (restoreProgressViewModel != null)
                {
                    restoreProgressViewModel.Dispose();
                }

                // The same call as in SetBackupAndRestoreViewModels. If InitializeProcess has not
                // run yet, the drive passed is null.
                ParametersRestoreViewModel.DeterminateProgressViewModel = _determinateProgressViewModelProvider.GetRestoreBackupProgressViewModel(_drive?.Drive, ParametersBackupPathManager.Path, 2u);
                UpdateEstimatedOperationTime();
            }
        }

        /// <summary>
        /// Exit action of UploadingFirmware, so it runs on every exit from that state, including
        /// the one toward Failed. It re-binds _drive to the drive that reappears after the upload.
        /// </summary>
        protected internal void OnFirmwareUploaded()
        {
            _drive.DetachDrive();
            // Matches on node first and then on serial port; see IsSameDrive.
            var phDrive = _driveService.GetAllConnectedDrives().FirstOrDefault(IsSameDrive);
            if (phDrive != null)
            {
                _drive.AttachToDrive(phDrive.Channel, phDrive.DriveNode);
                // A restore needs an authenticated drive. HandleRestoringParametersEntry checks
                // IsUserAuthenticated and fails the restore without it.
                if (!_drive.Drive.IsUserAuthenticated)
                {
                    _userAuthenticationLogOnUIProcess.Authenticate(_drive.Drive.Channel, _drive.Drive.DriveNode);
                }
                return;
            }
            // If no connected drive matches, the upload is treated as failed even though the
            // progress view model reported success.
            StateMachine.Fire(UploadingProcessTrigger.FirmwareUploadFailed);
        }

        /// <summary>
        /// The backup row is shown as passed whenever a backup was chosen or already made, followed
        /// by the failed upload row.
        /// </summary>
        protected internal void OnFirmwareUploadFailed(BackupCreationDecision backupAndRestoreSelected)
        {
            var taskResults = new List<TaskResult>();
            if (backupAndRestoreSelected != BackupCreationDecision.DoNotCreate)
            {
                taskResults.Add(new TaskResult(_localizationProvider.GetTranslation("NO_LP_FOUND"), TaskResultState.Passed));
            }
            taskResults.Add(new TaskResult(_localizationProvider.GetTranslation("INCORRECT_FIRMWARE_FILE_LOCATION"), TaskResultState.Failed));
            ShowDialogWindow(nameof(FirmwareManager.Resources.MessageWindowStrings.LP_UPLOAD_ABORTED_TITLE), nameof(FirmwareManager.Resources.MessageWindowStrings.LP_UPLOAD_ABORTED_NO_PARAMETERS_SAVED), nameof(FirmwareManager.Resources.MessageWindowStrings.STATION_NOT_RESPONDING_TEXT), taskResults, new EventHandler(FirmwareUploadFailureMessageWindowClosed));
        }

        /// <summary>
        /// Handles PropertyChanged from a running progress view model. Only ProgressState changes
        /// are acted on, and a sender of any other type is ignored.
        /// </summary>
        protected internal void OnOperationProgressStateChanged(object sender, PropertyChangedEventArgs e)
        {
            IDeterminateProgressViewModel determinateProgressViewModel;

            if (e == null || e.PropertyName != nameof(determinateProgressViewModel.ProgressState))
            {
                return;
            }

            if ((determinateProgressViewModel = sender as IDeterminateProgressViewModel) == null)
            {
                return;
            }

            // Unsubscribes before firing, so each started step produces at most one trigger. The
            // first ProgressState change after StartWork decides the outcome.
            determinateProgressViewModel.PropertyChanged -= OnOperationProgressStateChanged;

            FireTriggerBasedOnProgressViewModel(determinateProgressViewModel);
        }

        /// <summary>
        /// With true, three passed rows (backup, upload, restore) are shown; with false, only the
        /// upload row. Closing the window goes to SuccessMessageWindowClosed.
        /// </summary>
        protected internal void OnProcessSucceeded(bool backupAndRestorePerformed)
        {
            var taskResults = new List<TaskResult>();
            if (backupAndRestorePerformed)
            {
                taskResults.Add(new TaskResult(_localizationProvider.GetTranslation("NO_LP_FOUND"), TaskResultState.Passed));
            }
            taskResults.Add(new TaskResult(_localizationProvider.GetTranslation("INCORRECT_FIRMWARE_FILE_LOCATION"), TaskResultState.Passed));
            if (backupAndRestorePerformed)
            {
                taskResults.Add(new TaskResult(_localizationProvider.GetTranslation("ALL_PARAMETERS_SAVED_RESTORED"), TaskResultState.Passed));
            }
            ShowDialogWindow(nameof(FirmwareManager.Resources.MessageWindowStrings.STATION_CORRECTLY_UPLOADED_TITLE), nameof(FirmwareManager.Resources.MessageWindowStrings.STATION_CORRECTLY_UPLOADED_TEXT), nameof(FirmwareManager.Resources.MessageWindowStrings.STATION_NOT_RESPONDING_TEXT), taskResults, new EventHandler(SuccessMessageWindowClosed));
        }

        /// <summary>
        /// Backup and upload are shown as passed and the restore as failed. The machine is already
        /// in Summary, which permits no further triggers here.
        /// </summary>
        protected internal void OnRestoreFailed()
        {
            var taskResults = new List<TaskResult>
            {
                new TaskResult(_localizationProvider.GetTranslation("NO_LP_FOUND"), TaskResultState.Passed),
                new TaskResult(_localizationProvider.GetTranslation("INCORRECT_FIRMWARE_FILE_LOCATION"), TaskResultState.Passed),
                new TaskResult(_localizationProvider.GetTranslation("ALL_PARAMETERS_SAVED_RESTORED"), TaskResultState.Failed)
            };
            ShowDialogWindow(nameof(FirmwareManager.Resources.MessageWindowStrings.LP_UPLOAD_ABORTED_TITLE), nameof(FirmwareManager.Resources.MessageWindowStrings.LP_PARAMETER_RESTORE_ABORTED_PARAMETERS_NOT_RESTORED), nameof(FirmwareManager.Resources.MessageWindowStrings.STATION_NOT_RESPONDING_TEXT), taskResults, new EventHandler(RestoreErrorMessageWindowClosed));
        }

        /// <summary>
        /// Detaches the language and file-selector handlers and disposes the three stack items. The
        /// references are cleared so a second call skips the handler removal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (_localizationProvider != null)
            {
                _localizationProvider.LanguageChanging -= OnLanguageChanging;
                _localizationProvider = null;
            }

            if (FileSelectorViewModel != null)
            {
                FileSelectorViewModel.PropertyChanged -= OnFileSelectorPropertyChanged;
                FileSelectorViewModel = null;
            }

            if (ParametersBackupViewModel != null)
            {
                ParametersBackupViewModel.Dispose();
            }

            if (FirmwareUploadViewModel != null)
            {
                FirmwareUploadViewModel.Dispose();
            }

            if (ParametersRestoreViewModel != null)
            {
                ParametersRestoreViewModel.Dispose();
            }
        }

        /// <summary>
        /// Returns the upload's error text only when the handler result is a FirmwareUploadResult
        /// whose Success is false. In every other case, including null, it returns an empty string.
        /// </summary>
        private static string GetFirmwareUploadResultMessage(object e)
        {
            if (e == null)
            {
                return string.Empty;
            }
            if (!(e is FirmwareUploadResult message))
            {
                return string.Empty;
            }
            return message.Success ? string.Empty : message.Message;
        }

        /// <summary>
        /// The backup either succeeds and moves on to the upload, or fails into Failed. Its entry
        /// action starts the backup monitor.
        /// </summary>
        private void ConfigureCreatingBackupState()
        {
            StateMachine.Configure(UploadingProcessState.CreatingBackup)
                .OnEntry(HandleCreatingBackupEntry)
                .Permit(UploadingProcessTrigger.BackupCreated, UploadingProcessState.UploadingFirmware)
                .Permit(UploadingProcessTrigger.BackupFailed, UploadingProcessState.Failed);
        }

        /// <summary>
        /// Started goes to CreatingBackup only for Create. DoNotCreate and AlreadyCreated go
        /// directly to UploadingFirmware. The two guards are exact complements, so exactly one of
        /// them passes.
        /// </summary>
        private void ConfigureNotStartedState()
        {
            StateMachine.Configure(UploadingProcessState.NotStarted)
                .OnEntry(HandleNotStartedEntry)
                .PermitIf(_processStartedTrigger, UploadingProcessState.CreatingBackup, IfUserCreatedBackup)
                .PermitIf(_processStartedTrigger, UploadingProcessState.UploadingFirmware, IfUserDoesntCreateBackups)
                .OnExit(HandleNotStartedExit);
        }

        /// <summary>
        /// Each failure trigger has its own dialog. Only Reset leaves this state, and
        /// MessageWindowClosed is the only handler shown here that fires it.
        /// </summary>
        private void ConfigureFailedState()
        {
            StateMachine.Configure(UploadingProcessState.Failed)
                .OnEntryFrom(UploadingProcessTrigger.BackupFailed, OnBackupFailed)
                .OnEntryFrom(UploadingProcessTrigger.FirmwareUploadFailed, HandleFirmwareUploadFailed)
                .Permit(UploadingProcessTrigger.Reset, UploadingProcessState.NotStarted);
        }

        /// <summary>
        /// Both the success and the failure of the restore end in Summary. The entry action of
        /// Summary tells them apart by trigger.
        /// </summary>
        private void ConfigureRestoringParameterState()
        {
            StateMachine.Configure(UploadingProcessState.RestoringParameters)
                .OnEntry(HandleRestoringParametersEntry).Permit(UploadingProcessTrigger.ParametersRestored, UploadingProcessState.Summary).Permit(UploadingProcessTrigger.ParametersRestoreFailed, UploadingProcessState.Summary);
        }

        /// <summary>
        /// No transitions leave Summary. The dialog shown depends on which trigger entered it.
        /// </summary>
        private void ConfigureSummaryState()
        {
            StateMachine.Configure(UploadingProcessState.Summary)
                .OnEntryFrom(_firmwareUploadedTrigger, HandleSummaryEntryFromBackupOrNot)
                .OnEntryFrom(UploadingProcessTrigger.ParametersRestored, HandleSummaryEntryOnParametersRestored)
                .OnEntryFrom(UploadingProcessTrigger.ParametersRestoreFailed, OnRestoreFailed);
        }

        /// <summary>
        /// The trigger-specific entry action is registered first, so the choice becomes
        /// AlreadyCreated before the upload starts. Later, FirmwareUploaded carries that value to
        /// the guards.
        /// </summary>
        private void ConfigureUpdatingFirmwareState()
        {
            StateMachine.Configure(UploadingProcessState.UploadingFirmware)
                .OnEntryFrom(UploadingProcessTrigger.BackupCreated, HandleUpdatingEntryFromBackupCreated)
                .OnEntry(HandleUpdatingFirmwareEntry)
                .PermitIf(_firmwareUploadedTrigger, UploadingProcessState.RestoringParameters, IfUserChoseToBackupAndRestore)
                .PermitIf(_firmwareUploadedTrigger, UploadingProcessState.Summary, IfUserDoesntWantToBackup)
                .Permit(UploadingProcessTrigger.FirmwareUploadFailed, UploadingProcessState.Failed)
                .OnExit(OnFirmwareUploaded);
        }

        /// <summary>
        /// Returns only the file name part of the firmware path, or an empty string when there is
        /// no firmware or no path yet.
        /// </summary>
        private string GetFirmwareFileName()
        {
            if (string.IsNullOrEmpty(_firmwareInfo?.Path))
            {
                return string.Empty;
            }
            return _fileSystem.Path.GetFileName(_firmwareInfo.Path);
        }

        /// <summary>
        /// On a language switch, every translated text and the estimate are rebuilt.
        /// </summary>
        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            InitializeText();
        }

        /// <summary>
        /// The subscription is made here and removed in Dispose.
        /// </summary>
        private void InitializeLocalization()
        {
            _localizationProvider.LanguageChanging += new EventHandler<LanguageChangedEventArgs>(OnLanguageChanging);
            InitializeText();
        }

        /// <summary>
        /// The selector opens a folder browser and starts at the current backup directory. Its
        /// PropertyChanged handler is attached last, so the initial FilePath assignment does not
        /// trigger a rebuild.
        /// </summary>
        private void InitializeFileSelector()
        {
            FileSelectorViewModel.Initialize(OpenFolderBrowser);
            FileSelectorViewModel.FilePath = ParametersBackupPathManager.Directory;
            FileSelectorViewModel.PropertyChanged += new PropertyChangedEventHandler(OnFileSelectorPropertyChanged);
        }

        /// <summary>
        /// Both lists share the NOTES_TITLE heading and hold translation keys, which the list view
        /// model resolves through the localization provider.
        /// </summary>
        private void InitializeNotes()
        {
            NotesBeforeTheProcedure = new BulletPointListViewModel(_localizationProvider);
            NotesDuringTheProcedure = new BulletPointListViewModel(_localizationProvider);
            NotesBeforeTheProcedure.Initialize("NOTES_TITLE", new List<string>
            {
                "NOTE_BEFORE_PROCEDURE_1",
                "NOTE_BEFORE_PROCEDURE_2",
                "NOTE_BEFORE_PROCEDURE_3",
                "NOTE_BEFORE_PROCEDURE_4"
            });
            NotesDuringTheProcedure.Initialize("NOTES_TITLE", new List<string>
            {
                "NOTE_DURING_PROCEDURE_1",
                "NOTE_DURING_PROCEDURE_2"
            });
        }

        /// <summary>
        /// The stack items are created once, and SetBackupAndRestoreViewModels later fills their
        /// DeterminateProgressViewModel for each run. They are added in the order backup, upload,
        /// restore.
        /// </summary>
        private void InitializeProgressBars()
        {
            ParametersBackupViewModel = new ProgressBarStackItemViewModel(_localizationProvider, "NO_LP_FOUND");
            FirmwareUploadViewModel = new ProgressBarStackItemViewModel(_localizationProvider, "INCORRECT_FIRMWARE_FILE_LOCATION");
            ParametersRestoreViewModel = new ProgressBarStackItemViewModel(_localizationProvider, "ALL_PARAMETERS_SAVED_RESTORED");
            ProgressBarsStackControlViewModel = new ProgressBarsStackControlViewModel();
            ProgressBarsStackControlViewModel.Add(ParametersBackupViewModel);
            ProgressBarsStackControlViewModel.Add(FirmwareUploadViewModel);
            ProgressBarsStackControlViewModel.Add(ParametersRestoreViewModel);
        }

        private void InitializeStateMachine()
        {
            ProcedureProgressVisible = false;
            StateMachine = new StateMachine<UploadingProcessState, UploadingProcessTrigger>(UploadingProcessState.NotStarted);
            // With this handler, Stateless logs a warning for a trigger that the current state
            // does not permit.
            StateMachine.OnUnhandledTrigger(OnUnhandledTriggered);
            // The parameterised triggers must exist before the Configure methods run, because
            // those methods read these fields.
            _processStartedTrigger = StateMachine.SetTriggerParameters<BackupCreationDecision>(UploadingProcessTrigger.Started);
            _firmwareUploadedTrigger = StateMachine.SetTriggerParameters<BackupCreationDecision>(UploadingProcessTrigger.FirmwareUploaded);
            ConfigureNotStartedState();
            ConfigureCreatingBackupState();
            ConfigureUpdatingFirmwareState();
            ConfigureRestoringParameterState();
            ConfigureFailedState();
            ConfigureSummaryState();
        }

        /// <summary>
        /// Disposes whatever progress view models a previous run left, then creates new ones for
        /// this drive and firmware. Both the backup and the restore use the same
        /// ParametersBackupPathManager, so the restore reads what the backup writes.
        /// </summary>
        private void SetBackupAndRestoreViewModels(IUiDrive drive, FirmwareInfoAndPath firmwareInfo)
        {
            var backupProgressViewModel = ParametersBackupViewModel.DeterminateProgressViewModel;
            if (backupProgressViewModel != null)
            {
                backupProgressViewModel.Dispose();
            }

            var uploadProgressViewModel = FirmwareUploadViewModel.DeterminateProgressViewModel;
            if (uploadProgressViewModel != null)
            {
                uploadProgressViewModel.Dispose();
            }

            var restoreProgressViewModel = ParametersRestoreViewModel.DeterminateProgressViewModel;
            if (restoreProgressViewModel != null)
            {
                restoreProgressViewModel.Dispose();
            }

            ParametersBackupViewModel.DeterminateProgressViewModel = _determinateProgressViewModelProvider.GetBackupProgressViewModel(drive, ParametersBackupPathManager, 1u);
            FirmwareUploadViewModel.DeterminateProgressViewModel = _determinateProgressViewModelProvider.GetFirmwareUploadProgressViewModel(drive, firmwareInfo, "INCORRECT_FIRMWARE_FILE_LOCATION", "FIRMWARE_UPLOAD_INFO", 15u);
            ParametersRestoreViewModel.DeterminateProgressViewModel = _determinateProgressViewModelProvider.GetRestoreBackupProgressViewModel(drive, ParametersBackupPathManager.Path, 2u);
            // The new view models bring new per-step estimates, so the displayed total is
            // refreshed.
            UpdateEstimatedOperationTime();
        }

        /// <summary>
        /// Closed handler for the backup-failure dialog. It reports the failure, and Reset returns
        /// to NotStarted, whose entry action hides the progress view.
        /// </summary>
        private void MessageWindowClosed(object sender, EventArgs e)
        {
            _messageWindowService.Closed -= new EventHandler(MessageWindowClosed);
            ReportUpdateFirmware(Reason.BackupFailed, ParametersBackupViewModel);
            StateMachine.Fire(UploadingProcessTrigger.Reset);
        }

        /// <summary>
        /// Closed handler for the upload-failure dialog. It reports the failure and publishes the
        /// result. The machine stays in Failed.
        /// </summary>
        private void FirmwareUploadFailureMessageWindowClosed(object sender, EventArgs e)
        {
            _messageWindowService.Closed -= new EventHandler(FirmwareUploadFailureMessageWindowClosed);
            ReportUpdateFirmware(Reason.UpdateFailed, FirmwareUploadViewModel);

            UploadingProcessResult uploadingResult;
            string backupPath = string.Empty;
            // A backup path is published only when a backup was chosen or made, because only then
            // does a backup file exist.
            if (BackupAndRestoreSelected == BackupCreationDecision.DoNotCreate)
            {
                uploadingResult = UploadingProcessResult.UploadingFailed;
            }
            else
            {
                uploadingResult = UploadingProcessResult.BackupSucceededUploadingFailed;
                backupPath = ParametersBackupPathManager.Path;
            }

            string firmwareVersion = _firmwareInfo?.PackageInfo?.FirmwareVersionText;
            _eventAggregator.GetEvent<FirmwareUploadFinishedEvent>().Publish(new IdentifiableEventArgs<UploadingProcessResultDTO>(_sharedViewModelIdentifier, new UploadingProcessResultDTO(uploadingResult, firmwareVersion, backupPath)));
        }

        /// <summary>
        /// Closed handler for the success dialog. No update report is sent on this path.
        /// </summary>
        private void SuccessMessageWindowClosed(object sender, EventArgs e)
        {
            _messageWindowService.Closed -= new EventHandler(SuccessMessageWindowClosed);

            UploadingProcessResult uploadingResult;
            string backupPath = string.Empty;
            // Any choice other than DoNotCreate means the run ended with a restore, so
            // RestoreSucceeded is published together with the backup path.
            if (BackupAndRestoreSelected == BackupCreationDecision.DoNotCreate)
            {
                uploadingResult = UploadingProcessResult.UploadingSucceeded;
            }
            else
            {
                uploadingResult = UploadingProcessResult.RestoreSucceeded;
                backupPath = ParametersBackupPathManager.Path;
            }

            string firmwareVersion = _firmwareInfo?.PackageInfo?.FirmwareVersionText;
            _eventAggregator.GetEvent<FirmwareUploadFinishedEvent>().Publish(new IdentifiableEventArgs<UploadingProcessResultDTO>(_sharedViewModelIdentifier, new UploadingProcessResultDTO(uploadingResult, firmwareVersion, backupPath)));
        }

        /// <summary>
        /// Closed handler for the restore-failure dialog. The backup path is always published so
        /// the saved parameters can still be found.
        /// </summary>
        private void RestoreErrorMessageWindowClosed(object sender, EventArgs e)
        {
            _messageWindowService.Closed -= new EventHandler(RestoreErrorMessageWindowClosed);
            ReportUpdateFirmware(Reason.RestoreFailed, ParametersRestoreViewModel);

            string firmwareVersion = _firmwareInfo?.PackageInfo?.FirmwareVersionText;
            _eventAggregator.GetEvent<FirmwareUploadFinishedEvent>().Publish(new IdentifiableEventArgs<UploadingProcessResultDTO>(_sharedViewModelIdentifier, new UploadingProcessResultDTO(UploadingProcessResult.RestoreFailed, firmwareVersion, ParametersBackupPathManager.Path)));
        }

        /// <summary>
        /// Builds a report with the upload status false, the firmware version read from the drive,
        /// the package version and file name, the reason, and any error text from the given step's
        /// handler result. It then passes the report to the reports service.
        /// </summary>
        private void ReportUpdateFirmware(Reason reason, IProgressBarStackItemViewModel currentViewModel)
        {
            IFirmwareUpdateReportFactory firmwareUpdateReportFactory = _firmwareUpdateReportFactory;
            bool firmwareUploadStatus = false;
            string driveFirmwareVersion = _driveFirmwareVersion;
            FirmwareInfoAndPath firmwareInfo = _firmwareInfo;
            object firmwareVersionText;
            if (firmwareInfo == null)
            {
                firmwareVersionText = null;
            }
            else
            {
                var packageInfo = firmwareInfo.PackageInfo;
                firmwareVersionText = packageInfo == null ? null : packageInfo.FirmwareVersionText;
            }
            if (firmwareVersionText == null)
            {
                firmwareVersionText = string.Empty;
            }
            var firmwareUpdateReport = firmwareUpdateReportFactory.Create(firmwareUploadStatus, driveFirmwareVersion, (string)firmwareVersionText, GetFirmwareFileName(), false, reason, GetFirmwareUploadResultMessage(currentViewModel?.DeterminateProgressViewModel?.HandlerResultValue), _driveFirmwareName);
            _firmwareUpdateReportsService.SendAsync(firmwareUpdateReport);
        }

        /// <summary>
        /// Called from the constructor and on every language change.
        /// </summary>
        private void InitializeText()
        {
            UpdateEstimatedOperationTime();
            SelectLocationForBackupText = _localizationProvider.GetTranslation("SELECT_LOCATION_FOR_BACKUP");
            CreateBackupAndRestoreParametersText = _localizationProvider.GetTranslation("CREATE_BACKUP_RESTORE");
            StartProcedureButtonText = _localizationProvider.GetTranslation("START");
            CancelProcedureButtonText = _localizationProvider.GetTranslation("CANCEL");
        }

        /// <summary>
        /// The info text is formatted with the firmware version as {0} and the drive name as {1}.
        /// The result rows choose the dialog type through the deducer.
        /// </summary>
        private void ShowDialogWindow(string titleTextKeyName, string infoTextKeyName, string okButtonText, List<TaskResult> results, EventHandler closedHandler)
        {
            // Falls back to the drive address and then to an empty string, so the format call
            // never gets null.
            var driveName = _drive?.Drive?.Name ?? _drive?.Drive?.DriveAddress;
            if (driveName == null)
            {
                driveName = string.Empty;
            }
            string driveNameText = driveName;
            var firmwareVersion = _firmwareInfo?.PackageInfo?.FirmwareVersionText;
            if (firmwareVersion == null)
            {
                firmwareVersion = string.Empty;
            }
            string firmwareVersionText = firmwareVersion;
            var dialogConfiguration = new DialogConfiguration(string.Format(_localizationProvider.GetTranslation(infoTextKeyName), firmwareVersionText, driveNameText), _localizationProvider.GetTranslation(titleTextKeyName), Guid.Empty, MessageBoxButton.OK, new Dictionary<MessageBoxResult, string>
            {
                {
                    MessageBoxResult.OK,
                    okButtonText
                }
            }, string.Format(_localizationProvider.GetTranslation(nameof(FirmwareManager.Resources.LocalizationString.SUPPORT_CONTACT_INFO_MSG_WITH_PARAM)), nameof(FirmwareManager.Resources.LocalizationString.OBS_EMAIL_ADDRESS)), ContentDisplayMethod.Text);
            var dialogType = _dialogTypeDeducer.Deduce(results);
            // Removing the handler first keeps it from being attached twice if the same dialog is
            // shown again before it closes.
            MessageWindowService.Closed -= closedHandler;
            MessageWindowService.Closed += closedHandler;
            MessageWindowService.Show(dialogType, dialogConfiguration, results, null);
        }

        /// <summary>
        /// Starts the step and then watches it. Only ProgressState changes raised after StartWork
        /// returns reach OnOperationProgressStateChanged.
        /// </summary>
        private void RegisterMonitorForProgress(IProgressBarStackItemViewModel progressBarStackItemViewModel)
        {
            progressBarStackItemViewModel.DeterminateProgressViewModel.StartWork();
            progressBarStackItemViewModel.DeterminateProgressViewModel.PropertyChanged += new PropertyChangedEventHandler(OnOperationProgressStateChanged);
        }

        /// <summary>
        /// The translated ESTIMATED_TIME pattern receives the minute total as {0}.
        /// </summary>
        private void UpdateEstimatedOperationTime()
        {
            EstimatedOperationTime = string.Format(_localizationProvider.GetTranslation("ESTIMATED_TIME"), EstimatedTimeInMinutes);
        }

        /// <summary>
        /// Fired in any state. Outside NotStarted, Started is not permitted and goes to
        /// OnUnhandledTriggered.
        /// </summary>
        private void OnStart()
        {
            StateMachine.Fire(_processStartedTrigger, BackupAndRestoreSelected);
        }

        /// <summary>
        /// The node is compared first, so a serial port is looked up only for drives on the same
        /// node.
        /// </summary>
        private bool IsSameDrive(IUiDrive e)
        {
            if (e.DriveNode != DriveNode)
            {
                return false;
            }
            var phDriveSerialPort = _serialPortProvider.GetSerialPort(e);
            return DriveComPort.Equals(phDriveSerialPort);
        }

        private void HandleCreatingBackupEntry()
        {
            RegisterMonitorForProgress(ParametersBackupViewModel);
        }

        private void HandleNotStartedEntry()
        {
            ProcedureProgressVisible = false;
        }

        /// <summary>
        /// Runs when the procedure starts. The backup and restore bars are shown unless the choice
        /// is DoNotCreate, while the upload bar is always shown.
        /// </summary>
        private void HandleNotStartedExit()
        {
            ProcedureProgressVisible = true;
            bool isVisible = BackupAndRestoreSelected != BackupCreationDecision.DoNotCreate;
            ParametersBackupViewModel.Visible = isVisible;
            FirmwareUploadViewModel.Visible = true;
            ParametersRestoreViewModel.Visible = isVisible;
        }

        /// <summary>
        /// Uses the drive that was re-attached in OnFirmwareUploaded. If the drive is missing or
        /// not authenticated, the restore is failed without being started.
        /// </summary>
        private void HandleRestoringParametersEntry()
        {
            var drive = _drive.Drive;

            if (drive == null || !drive.IsUserAuthenticated)
            {
                StateMachine.Fire(UploadingProcessTrigger.ParametersRestoreFailed);
                return;
            }

            RegisterMonitorForProgress(ParametersRestoreViewModel);
        }

        /// <summary>
        /// The decision is ignored: reaching Summary through FirmwareUploaded means no restore ran,
        /// so only the upload row is shown.
        /// </summary>
        private void HandleSummaryEntryFromBackupOrNot(BackupCreationDecision e)
        {
            OnProcessSucceeded(false);
        }

        private void HandleSummaryEntryOnParametersRestored()
        {
            OnProcessSucceeded(true);
        }

        /// <summary>
        /// Writes the field directly, bypassing the setter, so the estimate is not recomputed and
        /// no change notification is raised.
        /// </summary>
        private void HandleUpdatingEntryFromBackupCreated()
        {
            _backupAndRestoreSelected = BackupCreationDecision.AlreadyCreated;
        }

        private void HandleUpdatingFirmwareEntry()
        {
            RegisterMonitorForProgress(FirmwareUploadViewModel);
        }

        private void HandleFirmwareUploadFailed()
        {
            OnFirmwareUploadFailed(BackupAndRestoreSelected);
        }

        /// <summary>
        /// The file selector calls this to pick a backup folder and uses the returned path.
        /// </summary>
        private string OpenFolderBrowser()
        {
            return _folderBrowserDialogService.ShowDialog();
        }

        /// <summary>
        /// Logs a warning instead of letting Stateless throw for a trigger that is not permitted.
        /// </summary>
        private void OnUnhandledTriggered(UploadingProcessState state, UploadingProcessTrigger trigger)
        {
            _logger.Warn(string.Concat(new object[]
            {
                "Unhandled trigger ",
                state,
                " from state: ",
                trigger
            }));
        }

        /// <summary>
        /// Routes FirmwareUploaded to RestoringParameters for both Create and AlreadyCreated.
        /// </summary>
        private bool IfUserChoseToBackupAndRestore(BackupCreationDecision x)
        {
            return x != BackupCreationDecision.DoNotCreate;
        }

        /// <summary>
        /// Only a fresh Create sends Started into CreatingBackup.
        /// </summary>
        private bool IfUserCreatedBackup(BackupCreationDecision x)
        {
            return x == BackupCreationDecision.Create;
        }

        /// <summary>
        /// The complement of IfUserCreatedBackup, so AlreadyCreated skips the backup step.
        /// </summary>
        private bool IfUserDoesntCreateBackups(BackupCreationDecision x)
        {
            return x != BackupCreationDecision.Create;
        }

        /// <summary>
        /// The complement of IfUserChoseToBackupAndRestore, sending FirmwareUploaded straight to
        /// Summary.
        /// </summary>
        private bool IfUserDoesntWantToBackup(BackupCreationDecision x)
        {
            return x == BackupCreationDecision.DoNotCreate;
        }
    }
}
