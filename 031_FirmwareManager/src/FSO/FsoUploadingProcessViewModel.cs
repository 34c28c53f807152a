/*
 * Runs a firmware update for a connected drive as three steps (safety backup, firmware upload,
 * verification), driven by a Stateless state machine behind a WPF view model. Initialize must run
 * after construction: it stores the drive, work context and package, builds a fresh progress model
 * for each step, and subscribes to connection changes. The Start command fires Started. Each
 * step's entry action starts its progress model and listens to its ProgressState, and a Succeeded
 * or Failed value fires the trigger that leads to the next step or to a failure path. The end
 * states show a result dialog, and closing it publishes the outcome through the event aggregator,
 * tagged with the shared identifier.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.ViewModel;
using Core.Lib.UserControls.MessageWindowServices;
using FirmwareManager.Common;
using FirmwareManager.Common.Providers;
using FirmwareManager.FirmwareLoader;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Stateless;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FirmwareManager.FSO
{
    // Inside the namespace, so that Resources names the Properties class, not the namespace FirmwareManager.Resources.
    using FirmwareManager.Properties;
    public class FsoUploadingProcessViewModel : BaseViewModel, IFsoUploadingProcessViewModel
    {
        #region private fields

        private readonly IDeterminateProgressViewModelProvider determinateProgressViewModelProvider;
        private readonly IDialogTypeDeducer dialogTypeDeducer;
        private readonly IEventAggregator eventAggregator;
        private readonly IExplorerLauncher explorerLauncher;
        private readonly IFileSystem fileSystem;
        private readonly ICustomLogger logger;
        private string cancelProcedureButtonText;
        private IUiDriveContainer driveContainer;
        private string estimatedOperationTime;
        /// <summary>
        /// Set by OnBackupFailed, and true only when the drive was still connected and the dialog
        /// offered both Continue and Cancel. OnBackupFailedDialogClosed goes on without a backup
        /// only when this is true and OK was chosen.
        /// </summary>
        private bool continueWithoutBackupOffered;
        private IFsoPackageReader fsoFirmwareReader;
        private FsoFirmwareToBeUploadedDTO fsoFirmwareToBeUploadedDTO;
        private IFsoWorkHandlerContext fsoWorkHandlerContext;
        private ILocalizationProvider localizationProvider;
        /// <summary>
        /// Tags every published aborted or finished event. Initialize stores it before its null
        /// checks, so it is set even when initialization stops early.
        /// </summary>
        private Guid sharedViewModelIdentifer;
        private string startProcedureButtonText;
        /// <summary>
        /// Its Path is the backup file that gets deleted after a successful run, or opened after a
        /// failed upload or verification.
        /// </summary>
        private IBackupFileNameProvider backupPathManager;
        private readonly DelegateCommand cancelProcedureCommand;
        private IProgressBarStackItemViewModel firmwareUploadViewModel;
        private IProgressBarStackItemViewModel firmwareVerificationViewModel;
        private IBulletPointListViewModel notesDuringTheProcedure;
        private IProgressBarStackItemViewModel parametersBackupViewModel;
        private IProgressBarsStackControlViewModel progressBarsStackControlViewModel;
        private readonly DelegateCommand startProcedureCommand;
        private IMessageWindowService messageWindowService;
        private StateMachine<UploadingProcessState, UploadingProcessTrigger> stateMachine;

        #endregion private fields


        #region public constructors

        /// <summary>
        /// The order matters. BindUiComponents computes the estimate text before CreateProgressBars
        /// has run, so EstimatedTimeInMinutes takes its null branch and yields 0 at that point. The
        /// step progress models are only attached later, by Initialize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FsoUploadingProcessViewModel(ICustomLogger logger,
            IEventAggregator eventAggregator,
            ILocalizationProvider localizationProvider,
            IExplorerLauncher explorerLauncher,
            System.IO.Abstractions.IFileSystem fileSystem,
            IDeterminateProgressViewModelProvider determinateProgressViewModelProvider,
            IBackupFileNameProvider backupFileNameProvider,
            IMessageWindowService messageWindowService,
            IDialogTypeDeducer dialogTypeDeducer,
            IFsoPackageReader fsoFirmwareReader)
        {
            this.determinateProgressViewModelProvider = determinateProgressViewModelProvider;
            this.dialogTypeDeducer = dialogTypeDeducer;
            this.eventAggregator = eventAggregator;
            this.explorerLauncher = explorerLauncher;
            this.fileSystem = fileSystem;
            this.logger = logger;
            this.fsoFirmwareReader = fsoFirmwareReader;
            this.localizationProvider = localizationProvider;
            MessageWindowService = messageWindowService;
            BackupPathManager = backupFileNameProvider;
            // Set before Initialize hands this provider to the backup progress model, so that
            // model sees the SafetyBackup type.
            BackupPathManager.BackupType = BackupType.SafetyBackup;
            BindUiComponents();
            InitializeStateMachine();
            CreateBulletList();
            CreateProgressBars();
            startProcedureCommand = new DelegateCommand(StartProcedureCommandEvent);
            cancelProcedureCommand = new DelegateCommand(OnCancel);
        }

        #endregion public constructors


        #region public properties

        public IBackupFileNameProvider BackupPathManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => backupPathManager;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected internal set => backupPathManager = value;
        }

        /// <summary>
        /// True only in NotStarted. Once Started fires, it reads false, including in Failed and
        /// Summary, because nothing in this class fires Reset.
        /// </summary>
        public bool CancelButtonEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => StateMachine.State == UploadingProcessState.NotStarted;
        }

        public string CancelProcedureButtonText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => cancelProcedureButtonText;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (cancelProcedureButtonText != value)
                {
                    cancelProcedureButtonText = value;
                    NotifyPropertyChanged(nameof(CancelProcedureButtonText));
                }
            }
        }

        public DelegateCommand CancelProcedureCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => cancelProcedureCommand;
        }

        public string EstimatedOperationTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => estimatedOperationTime;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (estimatedOperationTime != value)
                {
                    estimatedOperationTime = value;
                    NotifyPropertyChanged(nameof(EstimatedOperationTime));
                }
            }
        }

        public IProgressBarStackItemViewModel FirmwareUploadViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => firmwareUploadViewModel;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected internal set => firmwareUploadViewModel = value;
        }

        public IProgressBarStackItemViewModel FirmwareVerificationViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => firmwareVerificationViewModel;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected internal set => firmwareVerificationViewModel = value;
        }

        /// <summary>
        /// Evaluated against the configured states, this is true in CreatingBackup,
        /// PostBackupFailureDecision, UploadingFirmware and UploadVerification, and false before
        /// the start and in the end states Failed and Summary.
        /// </summary>
        public bool IsProcessRunning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => StateMachine.State != UploadingProcessState.NotStarted && StateMachine.State != UploadingProcessState.Failed && StateMachine.State != UploadingProcessState.Summary;
        }

        public IBulletPointListViewModel NotesDuringTheProcedure
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => notesDuringTheProcedure;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => notesDuringTheProcedure = value;
        }

        public IProgressBarStackItemViewModel ParametersBackupViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => parametersBackupViewModel;
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected internal set => parametersBackupViewModel = value;
        }

        public IProgressBarsStackControlViewModel ProgressBarsStackControlViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => progressBarsStackControlViewModel;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => progressBarsStackControlViewModel = value;
        }

        /// <summary>
        /// Needs both the NotStarted state and a connected drive. Until a successful Initialize,
        /// driveContainer is null and the null-conditional chain falls back to false. Because the
        /// value is computed, OnConnectedChanged and the state entry actions raise its change
        /// notification.
        /// </summary>
        public bool StartButtonEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => StateMachine.State == UploadingProcessState.NotStarted && (driveContainer?.Drive?.IsConnected ?? false);
        }

        public string StartProcedureButtonText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => startProcedureButtonText;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (startProcedureButtonText != value)
                {
                    startProcedureButtonText = value;
                    NotifyPropertyChanged(nameof(StartProcedureButtonText));
                }
            }
        }

        public DelegateCommand StartProcedureCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => startProcedureCommand;
        }

        #endregion public properties


        #region protected internal properties

        /// <summary>
        /// Adds the estimated times of visible steps only. For example, if the three steps report
        /// 2, 20 and 4, the sum is 26; after the user continues without a backup, the backup step
        /// is hidden and the sum drops to 24. A step with no progress model counts as 0, and the
        /// property returns 0 before the bar stack exists.
        /// </summary>
        protected internal uint EstimatedTimeInMinutes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                uint estimatedOverallTimeInMInutes = 0;
                if (ProgressBarsStackControlViewModel != null)
                {
                    using (var iterator = ProgressBarsStackControlViewModel.ProgressBarStackItems.GetEnumerator())
                    {
                        while (iterator.MoveNext())
                        {
                            var current = iterator.Current;
                            if (current != null && current.Visible)
                            {
                                estimatedOverallTimeInMInutes += current.DeterminateProgressViewModel?.EstimatedTime ?? 0;
                            }
                        }
                    }
                }

                return estimatedOverallTimeInMInutes;
            }
        }

        protected internal IMessageWindowService MessageWindowService
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => messageWindowService;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => messageWindowService = value;
        }

        protected internal StateMachine<UploadingProcessState, UploadingProcessTrigger> StateMachine
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => stateMachine;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => stateMachine = value;
        }

        #endregion protected internal properties


        #region protected properties

        /// <summary>
        /// Turned false once the user continues without a backup, so the later result dialogs leave
        /// out the backup row.
        /// </summary>
        protected bool BackupBulletPointVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => ParametersBackupViewModel.Visible;
        }

        #endregion protected properties


        #region public methods

        /// <summary>
        /// Prepares the view model for one drive and package. It can be called again: connection
        /// handlers are not duplicated, and the old step progress models are disposed and replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, IFsoWorkHandlerContext fsoWorkHandlerContext, FsoFirmwareToBeUploadedDTO fsoFirmwareToBeUploadedDTO)
        {
            logger.Info(Resources.LOGENTRY_FsoUploadingProcessViewModelInitializationStarted);
            this.sharedViewModelIdentifer = sharedViewModelIdentifer;
            // Either failed check returns with no drive stored, so StartButtonEnabled stays false
            // and the procedure cannot start.
            if (driveContainer?.Drive == null)
            {
                logger.Error(Resources.ERROR_DriveIsNull);
                return;
            }

            if (fsoFirmwareToBeUploadedDTO == null)
            {
                logger.Error(Resources.ERROR_FirmwareToBeUploadedDTIsNull);
                return;
            }

            this.driveContainer = driveContainer;
            this.fsoWorkHandlerContext = fsoWorkHandlerContext;
            this.fsoFirmwareToBeUploadedDTO = fsoFirmwareToBeUploadedDTO;
            BackupPathManager.SetDefaultPath(this.driveContainer.Drive);
            // Raised here because a drive is now known, and its connection state can make Start
            // available.
            NotifyPropertyChanged(nameof(StartButtonEnabled));
            RegisterConnectionChangedHandler(this.driveContainer);
            // The progress models receive the reader instance here. The reader is then initialized
            // with the package path on the next call.
            UpdateProgressViewModels();
            fsoFirmwareReader.Initialize(fsoFirmwareToBeUploadedDTO.FsoFirmwarePackagePath);
            logger.Info(Resources.LOGENTRY_FsoUploadingProcessViewModelInitializationFinished);
        }

        /// <summary>
        /// Finds the finished step by comparing references with the three current progress models,
        /// then delegates to FireTriggerOnProgressFinished with that step's success and failure
        /// triggers. A model that matches none of them is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void FireTriggerBasedOnProgressViewModel(IDeterminateProgressViewModel progressViewModel)
        {
            if (progressViewModel == null)
            {
                return;
            }

            if (progressViewModel == ParametersBackupViewModel?.DeterminateProgressViewModel)
            {
                FireTriggerOnProgressFinished(progressViewModel.ProgressState,
                    UploadingProcessTrigger.BackupCreated,
                    UploadingProcessTrigger.BackupFailed);
            }
            else if (progressViewModel == FirmwareUploadViewModel?.DeterminateProgressViewModel)
            {
                FireTriggerOnProgressFinished(progressViewModel.ProgressState,
                    UploadingProcessTrigger.FirmwareUploaded,
                    UploadingProcessTrigger.FirmwareUploadFailed);
            }
            else if (progressViewModel == FirmwareVerificationViewModel?.DeterminateProgressViewModel)
            {
                FireTriggerOnProgressFinished(progressViewModel.ProgressState,
                    UploadingProcessTrigger.VerificationSucceeded,
                    UploadingProcessTrigger.VerificationFailed);
            }
        }

        /// <summary>
        /// Entry action of PostBackupFailureDecision. The dialog it opens decides whether the
        /// process goes on to the upload or ends in Failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void OnBackupFailed()
        {
            logger.Error(Resources.LOGENTRY_BackupFailedJumperdiskMessage);
            var taskResult = new List<TaskResult>
            {
                new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_BackupProcedure), TaskResultState.Failed)
            };
            // These defaults cover a disconnected drive: a single Continue button, the
            // disconnection details, and no offer to continue. Pressing OK then leads to aborting.
            MessageBoxButton messageBoxButton = MessageBoxButton.OK;
            Dictionary<MessageBoxResult, string> dialogActionsTranslations = new Dictionary<MessageBoxResult, string>
            {
                {MessageBoxResult.OK, Resources.BUTTON_Continue},
            };
            string detailsKey = Resources.TEXT_TheFsoIsDisconnectedTheProgramIsBeHeldHasBeenRetriedConnecting;
            continueWithoutBackupOffered = false;
            // With the drive still connected, the user may either continue without a backup (OK)
            // or cancel the update (Cancel).
            if (driveContainer.Drive != null && driveContainer.Drive.IsConnected)
            {
                messageBoxButton = MessageBoxButton.OKCancel;
                dialogActionsTranslations = new Dictionary<MessageBoxResult, string>
                {
                    {MessageBoxResult.OK, Resources.BUTTON_Continue },
                    {MessageBoxResult.Cancel, Resources.BUTTON_Cancel },
                };
                detailsKey = Resources.TEXT_NoSafetyBackupWasCreated;
                continueWithoutBackupOffered = true;
            }

            ShowMessage(
                caption: Resources.CAPTION_Warning,
                errorMessageTemplateKey: Resources.TEXT_ThereWasAProblemWithTheBackupProcedureManuallyJumperdiskMessage,
                dialogActionsTranslations: dialogActionsTranslations,
                detailsKey: detailsKey,
                taskResults: taskResult,
                closedHandler: OnBackupFailedDialogClosed,
                messageBoxButton: messageBoxButton);
        }

        /// <summary>
        /// Publishes the abort event only and leaves the state machine as it is.
        /// CancelButtonEnabled allows this only in NotStarted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void OnCancel()
        {
            logger.Debug(Resources.LOGENTRY_TheFirmwareUpdateProcedureWasCanceled);
            eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Publish(new IdentifiableEventArgs(sharedViewModelIdentifer));
        }

        /// <summary>
        /// Entry action of Failed when reached through FirmwareUploadFailed. The upload step is
        /// only entered after a successful backup or a decision to skip it, and skipping hides the
        /// backup row, so a shown backup row is reported as succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void OnFirmwareUploadFailed()
        {
            logger.Error(Resources.LOGENTRY_TheFirmwareUploadProcedureFailed);
            List<TaskResult> tasks = new List<TaskResult>();
            if (BackupBulletPointVisible)
            {
                tasks.Add(new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_BackupProcedure), TaskResultState.Success));
            }

            tasks.Add(new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_FirmwareUploading), TaskResultState.Failed));
            ShowMessage(
                caption: Resources.CAPTION_Warning,
                errorMessageTemplateKey: Resources.TEXT_ThereWasAProblemWithTheFirmwareUploadProcedure,
                dialogActionsTranslations: new Dictionary<MessageBoxResult, string> { { MessageBoxResult.OK, Resources.BUTTON_Continue } },
                detailsKey: Resources.TEXT_FirmwareUploadFailedDetails,
                taskResults: tasks,
                closedHandler: OnFailureDialogClosed,
                messageBoxButton: MessageBoxButton.OK);
        }

        /// <summary>
        /// Handles progress changes of the step currently running. It reacts only to ProgressState
        /// changes raised by a determinate progress model, so other property changes, such as
        /// progress values, are dropped here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void OnOperationProgressStateChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || e.PropertyName != nameof(IDeterminateProgressViewModel.ProgressState))
            {
                return;
            }

            if (!(sender is IDeterminateProgressViewModel progressViewModel))
            {
                return;
            }

            // Once the step has finished or failed, the handler is detached before firing a trigger
            // so a later ProgressState change on the same step cannot fire the trigger twice;
            // StartOperation attaches it again only when the step is started anew.
            if (progressViewModel.ProgressState == Core.Common.ProgressState.Succeeded || progressViewModel.ProgressState == Core.Common.ProgressState.Failed)
            {
                progressViewModel.PropertyChanged -= new PropertyChangedEventHandler(OnOperationProgressStateChanged);
            }
            // Intermediate states also reach this call, but FireTriggerOnProgressFinished fires
            // nothing for them.
            FireTriggerBasedOnProgressViewModel(progressViewModel);
        }

        /// <summary>
        /// Entry action of Summary, which is reached only after verification succeeds, so every
        /// visible step is reported as succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void OnProcessSucceeded()
        {
            logger.Info(Resources.LOGENTRY_TheFirmwareUpdateProcedureSucceeded);
            List<TaskResult> tasks = new List<TaskResult>();
            if (BackupBulletPointVisible)
            {
                tasks.Add(new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_BackupProcedure), TaskResultState.Success));
            }

            tasks.Add(new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_FirmwareUploading), TaskResultState.Success));
            tasks.Add(new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_FirmwareVerification), TaskResultState.Success));
            ShowMessage(
                caption: Resources.CAPTION_Success,
                errorMessageTemplateKey: Resources.TEXT_AllTasksCompletedSuccessfully,
                dialogActionsTranslations: new Dictionary<MessageBoxResult, string> { { MessageBoxResult.OK, Resources.BUTTON_Ok } },
                taskResults: tasks,
                detailsKey: string.Empty,
                closedHandler: OnSuccessDialogClosed,
                messageBoxButton: MessageBoxButton.OK);
        }

        /// <summary>
        /// Entry action of Failed when reached through VerificationFailed. Verification only starts
        /// after FirmwareUploaded, so the upload row is reported as succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal void OnUploadVerificationFailed()
        {
            logger.Error(Resources.LOGENTRY_TheFirmwareVerificationProcedureFailed);
            List<TaskResult> tasks = new List<TaskResult>();
            if (BackupBulletPointVisible)
            {
                tasks.Add(new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_BackupProcedure), TaskResultState.Success));
            }

            tasks.Add(new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_FirmwareUploading), TaskResultState.Success));
            tasks.Add(new TaskResult(localizationProvider.GetTranslation(Resources.TEXT_FirmwareVerification), TaskResultState.Failed));
            ShowMessage(
                caption: Resources.CAPTION_Warning,
                errorMessageTemplateKey: Resources.TEXT_ThereWasAProblemWithTheFirmwareVerificationManuallyJumperdiskMessage,
                dialogActionsTranslations: new Dictionary<MessageBoxResult, string> { { MessageBoxResult.OK, Resources.BUTTON_Continue } },
                detailsKey: Resources.TEXT_FirmwareVerificationFailedDetails,
                taskResults: tasks,
                closedHandler: OnFailureDialogClosed,
                messageBoxButton: MessageBoxButton.OK);
        }

        #endregion public methods


        #region protected methods

        /// <summary>
        /// Each field is nulled after it is released, so a second call skips those blocks.
        /// Detaching the language and connection handlers stops later events from reaching a
        /// disposed instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging -= OnLanguageChanging;
                localizationProvider = null;
            }

            if (fsoFirmwareReader != null)
            {
                fsoFirmwareReader.Dispose();
                fsoFirmwareReader = null;
            }

            if (NotesDuringTheProcedure != null)
            {
                NotesDuringTheProcedure.Dispose();
                NotesDuringTheProcedure = null;
            }

            if (driveContainer != null)
            {
                driveContainer.Unsubscribe(OnConnectedChanged);
                driveContainer = null;
            }

            ParametersBackupViewModel?.Dispose();
            FirmwareUploadViewModel?.Dispose();
        }

        #endregion protected methods


        #region private methods

        /// <summary>
        /// A successful backup goes straight to the upload. A failed backup goes to the decision
        /// state, whose entry action opens the dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureAllBackupStates()
        {
            StateMachine.Configure(UploadingProcessState.CreatingBackup)
                .OnEntry(ActionsOnEnterCreatingBackupState)
                .Permit(UploadingProcessTrigger.BackupCreated, UploadingProcessState.UploadingFirmware)
                .Permit(UploadingProcessTrigger.BackupFailed, UploadingProcessState.PostBackupFailureDecision);
        }

        /// <summary>
        /// Entry actions are bound to only two triggers. Entering Failed through
        /// DecidedToAbortTheUpdate shows no dialog, which is why OnBackupFailedDialogClosed
        /// publishes the failed result itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureAllUploadingFailureStates()
        {
            StateMachine.Configure(UploadingProcessState.Failed)
                .OnEntryFrom(UploadingProcessTrigger.FirmwareUploadFailed, OnFirmwareUploadFailed)
                .OnEntryFrom(UploadingProcessTrigger.VerificationFailed, OnUploadVerificationFailed)
                .Permit(UploadingProcessTrigger.Reset, UploadingProcessState.NotStarted);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureAllVerificationStates()
        {
            StateMachine.Configure(UploadingProcessState.UploadVerification)
                .OnEntry(ActionsOnEnterUploadVerificationState)
                .Permit(UploadingProcessTrigger.VerificationSucceeded, UploadingProcessState.Summary)
                .Permit(UploadingProcessTrigger.VerificationFailed, UploadingProcessState.Failed);
        }

        /// <summary>
        /// Fixed notes shown during the procedure. The bullet list is given resource keys together
        /// with the localization provider.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateBulletList()
        {
            NotesDuringTheProcedure = new BulletPointListViewModel(localizationProvider);
            NotesDuringTheProcedure.Initialize(Resources.TEXT_NotesDuringTheProcedure, new List<string>
            {
                Resources.TEXT_OnceTheDordabexFsoIsConnectedDoNotChangeTheRs485BaudRateOrResetTheDevice,
                Resources.TEXT_DoNotDisableRs485BusActiveSync0Resistor,
                Resources.TEXT_DoNotReplugTheRs485Cable,
                Resources.TEXT_DoNotResetTheDevice
            });
        }

        /// <summary>
        /// Started is the only trigger allowed here, and it always begins with the backup step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureNotStartedState()
        {
            StateMachine.Configure(UploadingProcessState.NotStarted)
                .OnEntry(ActionsOnEnterNotStartedState)
                .Permit(UploadingProcessTrigger.Started, UploadingProcessState.CreatingBackup);
        }

        /// <summary>
        /// The two permitted triggers are fired only by OnBackupFailedDialogClosed, after the user
        /// answers the backup failure dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigurePostBackupFailureDecisionState()
        {
            StateMachine.Configure(UploadingProcessState.PostBackupFailureDecision)
                .OnEntryFrom(UploadingProcessTrigger.BackupFailed, OnBackupFailed)
                .Permit(UploadingProcessTrigger.DecidedToContinueWithoutBackup, UploadingProcessState.UploadingFirmware)
                .Permit(UploadingProcessTrigger.DecidedToAbortTheUpdate, UploadingProcessState.Failed);
        }

        /// <summary>
        /// The Add order is the order the bars appear in. EstimatedTimeInMinutes iterates this same
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateProgressBars()
        {
            ParametersBackupViewModel = new ProgressBarStackItemViewModel(localizationProvider, Resources.TEXT_BackupProcedure);
            FirmwareUploadViewModel = new ProgressBarStackItemViewModel(localizationProvider, Resources.TEXT_FirmwareUploading);
            FirmwareVerificationViewModel = new ProgressBarStackItemViewModel(localizationProvider, Resources.TEXT_FirmwareVerification);
            ProgressBarsStackControlViewModel = new ProgressBarsStackControlViewModel();
            ProgressBarsStackControlViewModel.Add(ParametersBackupViewModel);
            ProgressBarsStackControlViewModel.Add(FirmwareUploadViewModel);
            ProgressBarsStackControlViewModel.Add(FirmwareVerificationViewModel);
        }

        /// <summary>
        /// Disposes whatever progress models the items held before, and the null-conditionals cover
        /// the first call, when none may be set. New models are then built for the current drive,
        /// so the estimate text is recomputed from their times.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProgressViewModels()
        {
            ParametersBackupViewModel.DeterminateProgressViewModel?.Dispose();
            FirmwareUploadViewModel.DeterminateProgressViewModel?.Dispose();
            FirmwareVerificationViewModel.DeterminateProgressViewModel?.Dispose();
            ParametersBackupViewModel.DeterminateProgressViewModel = determinateProgressViewModelProvider.GetSafetyBackupProgressViewModel(driveContainer.Drive, BackupPathManager, 1);
            FirmwareUploadViewModel.DeterminateProgressViewModel = determinateProgressViewModelProvider.GetFsoFirmwareUploadProgressViewModel(driveContainer.Drive, fsoFirmwareReader, fsoWorkHandlerContext, Resources.TEXT_FirmwareUploading, 25);
            FirmwareVerificationViewModel.DeterminateProgressViewModel = determinateProgressViewModelProvider.GetFsoVerificationProgressViewModel(driveContainer.Drive, fsoFirmwareReader, fsoWorkHandlerContext, Resources.TEXT_FirmwareVerification, 5);
            OnEstimatedTimeChanged();
        }

        /// <summary>
        /// No trigger is permitted here, so Summary is final. Any trigger fired in this state goes
        /// to OnUnhandledTrigger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureAllSummaryStates()
        {
            StateMachine.Configure(UploadingProcessState.Summary)
                .OnEntry(OnProcessSucceeded);
        }

        /// <summary>
        /// The upload step has no decision state: a failure goes directly to Failed, and that entry
        /// opens the upload failure dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfigureAllFirmwareUploadingStates()
        {
            StateMachine.Configure(UploadingProcessState.UploadingFirmware)
                .OnEntry(ActionsOnEnterUploadFirmwareState)
                .Permit(UploadingProcessTrigger.FirmwareUploaded, UploadingProcessState.UploadVerification)
                .Permit(UploadingProcessTrigger.FirmwareUploadFailed, UploadingProcessState.Failed);
        }

        /// <summary>
        /// Runs after the success dialog closes. It deletes the backup file only if the backup step
        /// succeeded in this run. A missing file is only logged, and a failed delete is logged with
        /// the exception message without being rethrown, so the finished event is still published.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeletePreviousBackupTask(string fileAddress)
        {
            if (ParametersBackupViewModel.DeterminateProgressViewModel.ProgressState != Core.Common.ProgressState.Succeeded)
            {
                return;
            }

            if (!fileSystem.File.Exists(fileAddress))
            {
                logger.Debug(Resources.LOGENTRY_TheBackupFileToBeDeletedDoesNotExist);
                return;
            }

            try
            {
                fileSystem.File.Delete(fileAddress);
            }
            catch (Exception ex)
            {
                logger.Error(Resources.LOGENTRY_TheOldBackupFileCouldNotBeDeleted + ex.Message);
            }
        }

        /// <summary>
        /// Fires the failure trigger for Failed and the success trigger for Succeeded, and does
        /// nothing for any other state. Each trigger moves the machine and runs the next state's
        /// entry action inside this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FireTriggerOnProgressFinished(Core.Common.ProgressState progressState, UploadingProcessTrigger triggerOnSuccess, UploadingProcessTrigger triggerOnFailure)
        {
            logger.Debug(Resources.LOGENTRY_FsoUploadingProcessViewModelCurrentState + Enum.GetName(typeof(UploadingProcessState), StateMachine.State));
            if (progressState == Core.Common.ProgressState.Failed)
            {
                logger.Debug(Resources.LOGENTRY_FsoUploadingProcessViewModelFiresTrigger + Enum.GetName(typeof(UploadingProcessTrigger), triggerOnFailure) + Resources.LOGENTRY_FsoUploadingProcessViewModelBecauseProgressFinished);
                StateMachine.Fire(triggerOnFailure);
                return;
            }
            if (progressState != Core.Common.ProgressState.Succeeded)
            {
                return;
            }
            logger.Debug(Resources.LOGENTRY_FsoUploadingProcessViewModelFiresTrigger + Enum.GetName(typeof(UploadingProcessTrigger), triggerOnSuccess) + Resources.LOGENTRY_FsoUploadingProcessViewModelBecauseProgressFinished);
            StateMachine.Fire(triggerOnSuccess);
        }

        /// <summary>
        /// State graph: NotStarted -Started-&gt; CreatingBackup -BackupCreated-&gt;
        /// UploadingFirmware -FirmwareUploaded-&gt; UploadVerification -VerificationSucceeded-&gt;
        /// Summary. A failed backup leads to PostBackupFailureDecision, which continues to
        /// UploadingFirmware or aborts to Failed. Upload and verification failures lead to Failed,
        /// which permits Reset back to NotStarted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeStateMachine()
        {
            StateMachine = new StateMachine<UploadingProcessState, UploadingProcessTrigger>(UploadingProcessState.NotStarted);
            ConfigureNotStartedState();
            ConfigureAllBackupStates();
            ConfigurePostBackupFailureDecisionState();
            ConfigureAllFirmwareUploadingStates();
            ConfigureAllVerificationStates();
            ConfigureAllSummaryStates();
            ConfigureAllUploadingFailureStates();
            // Without this handler, Stateless throws when a trigger is not permitted in the
            // current state. With it, such triggers, like a second Start, are only logged as
            // warnings.
            StateMachine.OnUnhandledTrigger(OnUnhandledTrigger);
        }

        /// <summary>
        /// Both button flags are computed from the state, so the bindings must be told to re-read
        /// them. The same call is reused when CreatingBackup is entered, where both flags turn
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActionsOnEnterNotStartedState()
        {
            NotifyPropertyChanged(nameof(StartButtonEnabled));
            NotifyPropertyChanged(nameof(CancelButtonEnabled));
        }

        /// <summary>
        /// Publishes the final outcome together with the DTO that was passed to Initialize. It is
        /// reached from the closing of each result dialog and from an abort after a failed backup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AllMainProcessStepsWereCompleted(bool result)
        {
            FsoUpdateFinishedResult fsoFirmwareResult = new FsoUpdateFinishedResult(fsoFirmwareToBeUploadedDTO, result);
            eventAggregator.GetEvent<FsoFirmwareUploadFinishedEvent>().Publish(new IdentifiableEventArgs<FsoUpdateFinishedResult>(sharedViewModelIdentifer, fsoFirmwareResult));
        }

        /// <summary>
        /// The subscription is removed in Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindUiComponents()
        {
            localizationProvider.LanguageChanging += OnLanguageChanging;
            InitializeButtonTexts();
        }

        /// <summary>
        /// Re-translates the estimate text and both button captions. It runs at construction and
        /// again on every language change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeButtonTexts()
        {
            OnEstimatedTimeChanged();
            StartProcedureButtonText = localizationProvider.GetTranslation(Resources.BUTTON_Start);
            CancelProcedureButtonText = localizationProvider.GetTranslation(Resources.BUTTON_Cancel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            InitializeButtonTexts();
        }

        /// <summary>
        /// The translated template receives the summed minutes of the visible steps as its
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEstimatedTimeChanged()
        {
            EstimatedOperationTime = string.Format(localizationProvider.GetTranslation(Resources.TEXT_ProcedureWillTakeApproximateMinutes), EstimatedTimeInMinutes);
        }

        /// <summary>
        /// Builds and shows a result dialog. The dialog type is derived from the task results, and
        /// the closed handler is attached so that the dialog's answer drives the next step. Each
        /// closed handler removes itself when it first runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowMessage(string caption, string errorMessageTemplateKey, Dictionary<MessageBoxResult, string> dialogActionsTranslations, string detailsKey, List<TaskResult> taskResults, EventHandler closedHandler, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            // Uses the drive name, falls back to its address, and uses an empty text when neither
            // exists. The template's second placeholder receives this value.
            string driveName = driveContainer?.Drive?.Name ?? driveContainer?.Drive?.DriveAddress ?? string.Empty;
            var message = string.Format(localizationProvider.GetTranslation(errorMessageTemplateKey), string.Empty, driveName);
            var title = localizationProvider.GetTranslation(caption);
            var details = localizationProvider.GetTranslation(detailsKey);
            var configuration = new DialogConfiguration(message, title, Guid.Empty, messageBoxButton, dialogActionsTranslations, details);
            var type = dialogTypeDeducer.Deduce(taskResults);
            MessageWindowService.Closed -= closedHandler;    // If we show the message several times, avoid registering several handlers (we only need one)
            MessageWindowService.Closed += closedHandler;
            MessageWindowService.Show(type, configuration, taskResults);
        }

        /// <summary>
        /// Attaches the progress handler only after StartWork has been called. The handler detaches
        /// itself once the step reaches Succeeded or Failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartOperation(IProgressBarStackItemViewModel progressBarStackItem)
        {
            logger.Info(progressBarStackItem.CaptionText + Resources.LOGENTRY_IsCurrentlyRunning);
            progressBarStackItem.DeterminateProgressViewModel.StartWork();
            progressBarStackItem.DeterminateProgressViewModel.PropertyChanged += new PropertyChangedEventHandler(OnOperationProgressStateChanged);
        }

        /// <summary>
        /// Unsubscribing first keeps a repeated Initialize with the same container from attaching a
        /// second handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterConnectionChangedHandler(IUiDriveContainer driveContainer)
        {
            driveContainer?.Unsubscribe(OnConnectedChanged);
            driveContainer?.Subscribe(OnConnectedChanged);
        }

        /// <summary>
        /// Refreshes the button flags because the state just left NotStarted, then starts the
        /// backup step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActionsOnEnterCreatingBackupState()
        {
            ActionsOnEnterNotStartedState();
            StartOperation(ParametersBackupViewModel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActionsOnEnterUploadVerificationState()
        {
            StartOperation(FirmwareVerificationViewModel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActionsOnEnterUploadFirmwareState()
        {
            StartOperation(FirmwareUploadViewModel);
        }

        /// <summary>
        /// Logs the state and the rejected trigger together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUnhandledTrigger(UploadingProcessState state, UploadingProcessTrigger trigger)
        {
            logger.Warn(string.Format(Resources.LOGENTRY_FsoUploadingProcessViewModelThereWasAnUnhandledTriggerError, state, trigger));
        }

        /// <summary>
        /// Continues only when continuing was offered and OK was pressed. Hiding the backup step
        /// removes its time from the estimate and its row from later dialogs. Every other answer,
        /// including OK when the drive was disconnected, aborts the update and publishes a failed
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBackupFailedDialogClosed(object sender, EventArgs e)
        {
            MessageWindowService.Closed -= OnBackupFailedDialogClosed;
            if (continueWithoutBackupOffered && MessageWindowService.Result == MessageBoxResult.OK)
            {
                logger.Info(Resources.LOGENTRY_FsoUploadingProcessViewModelDialogAnsweredWithContinue);
                ParametersBackupViewModel.Visible = false;
                OnEstimatedTimeChanged();
                StateMachine.Fire(UploadingProcessTrigger.DecidedToContinueWithoutBackup);
                return;
            }

            logger.Info(Resources.LOGENTRY_FsoUploadingProcessViewModelDialogAnsweredWithCancel);
            StateMachine.Fire(UploadingProcessTrigger.DecidedToAbortTheUpdate);
            AllMainProcessStepsWereCompleted(false);
        }

        /// <summary>
        /// After an upload or verification failure, opens the backup file, if one was made, and
        /// then publishes the failed result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFailureDialogClosed(object sender, EventArgs e)
        {
            MessageWindowService.Closed -= OnFailureDialogClosed;
            OpenBackupLocation(BackupPathManager.Path);
            AllMainProcessStepsWereCompleted(false);
        }

        /// <summary>
        /// After success, deletes the backup file made in this run and publishes the successful
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSuccessDialogClosed(object sender, EventArgs e)
        {
            MessageWindowService.Closed -= OnSuccessDialogClosed;
            DeletePreviousBackupTask(BackupPathManager.Path);
            AllMainProcessStepsWereCompleted(true);
        }

        /// <summary>
        /// Acts only when this run's backup step succeeded, so nothing is opened after a skipped or
        /// failed backup. A successful backup whose file is missing is logged and reported with an
        /// error dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OpenBackupLocation(string path)
        {
            if (ParametersBackupViewModel.DeterminateProgressViewModel.ProgressState != Core.Common.ProgressState.Succeeded)
            {
                return;
            }

            if (fileSystem.File.Exists(path))
            {
                explorerLauncher.Start(path);
                return;
            }

            logger.Error(Resources.LOGENTRY_TheBackupFile + path + Resources.LOGENTRY_CouldNotBeFound);
            MessageWindowService.Show(DialogType.Error,
                new DialogConfiguration(localizationProvider.GetTranslation(Resources.TEXT_TheBackupFileCouldNotBeFound), localizationProvider.GetTranslation(Resources.CAPTION_Error), Guid.Empty, MessageBoxButton.OK, null, null),
                (IList<TaskResult>)null);
        }

        /// <summary>
        /// Connection changes only affect whether Start is available.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConnectedChanged(object sender, ConnectionChangedEventArgs e)
        {
            NotifyPropertyChanged(nameof(StartButtonEnabled));
        }

        /// <summary>
        /// Started is permitted only in NotStarted. A repeated command in any other state goes to
        /// OnUnhandledTrigger and is logged there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartProcedureCommandEvent()
        {
            StateMachine.Fire(UploadingProcessTrigger.Started);
        }

        #endregion private methods
    }
}
