/*
 * Runs the drive recovery screen. The model binds itself to the view as its DataContext and moves
 * it through these states: panel screen, prerequisites, drive recovery, and recovery failed. A
 * child progress view model comes from the provider, and its PropertyChanged notifications tell
 * this class when recovery has completed. On completion the class logs the result, allows closing
 * again, and decides whether the FB14 command may run. Initialize must be called before the
 * prerequisites command, because that command uses the stored detector. Outcomes reach callers
 * through DriveRecoveryFinished.
 */
#region Using Directives

using Core.Common;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.ViewModel;
using FirmwareManager.Common;
using FirmwareManager.Common.Providers;
using FirmwareManager.DriveRecoveryUserInterface.Models;
using FirmwareManager.DriveRecoveryUserInterface.Providers;
using FirmwareManager.DriveRecoveryUserInterface.Views;
using FirmwareManager.FirmwareUpload;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Runtime.CompilerServices;
using Core.UserControls.MessageWindowServices;
using System.ComponentModel;

#endregion

namespace FirmwareManager.DriveRecoveryUserInterface.ViewModels
{
    #region Type: DriveRecoveryViewModel

    /// <summary>
    /// Disposal goes through the base class's Dispose(bool) override, and closing the view reaches
    /// it through the delegate that DisposeView supplies.
    /// </summary>
    internal class DriveRecoveryViewModel : BaseViewModel, IViewModel, IDisposable
    {
        #region Variables

        /// <summary>
        /// Fallback text used when a product name, serial number or failure reason is null or
        /// empty.
        /// </summary>
        private const string UnknownValue = "Unknown";

        private readonly IActiveDriveService driveDiscoverer;
        private readonly ICustomLogger logger;
        private readonly IEmailService emailService;
        private readonly IMessageWindowService messageWindow;

        /// <summary>
        /// Makes Dispose run once, and lets the async prerequisites handler stop if disposal
        /// happened while it was awaiting.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Stays null until a completed recovery sets it from the progress model's result; the
        /// email command attaches whatever value it holds.
        /// </summary>
        private string logFilePath;
        private DriveRecoveryProgressState state;
        private string estimatedTime;
        private IFB14DriveExplorer driveFb14Detector;
        private IFb14FaultChecker fb14FaultChecker;
        /// <summary>
        /// Set to true by the constructor, cleared while recovery runs, and read by CanCloseWindow
        /// to guard closing the window.
        /// </summary>
        private bool isCloseEnable;
        private bool isReadyToFixingFb14;

        private ILocalizationProvider localization;
        private IViewWithClosing rootView;
        private IDriveRecoveryProcedureViewModelProvider provider;
        /// <summary>
        /// Backing delegate for the custom event accessors; EndDriveRecoveryWithResult invokes it.
        /// </summary>
        private EventHandler<ProgressStateEventArgs> driveRecoveryFinishedEvent;
        private IDeterminateProgressViewModel driveRecoveryProgress;
        private IEmailOnFailureViewModel emailSendingViewModel;

        private DelegateCommand openDravevioPrivacyPolicyInWebBrowserCommand;
        private DelegateCommand openRecoverDrivePrerequisitiesCommand;
        private DelegateCommand startFixingFb14Command;
        private DelegateCommand startRecoveringDriveCommand;
        #endregion
        #region Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveRecoveryViewModel(
            DriveRecoveryView             view,
            IDriveRecoveryProcedureViewModelProvider viewModelProvider,
            ICustomLogger                 customLogger,
            IActiveDriveService           activeDriveService,
            IMessageWindowService         messageWindowService,
            ILocalizationProvider         localizationProvider,
            IEmailOnFailureViewModel      emailSendingViewModel,
            IFb14FaultChecker             fb14FaultChecker,
            IEmailService                 emailService)
        {
            // Closing is allowed until a recovery starts.
            this.isCloseEnable         = true;

            this.rootView              = view;
            this.emailService          = emailService;
            this.provider              = viewModelProvider;
            this.logger                = customLogger;
            this.driveDiscoverer       = activeDriveService;
            this.messageWindow         = messageWindowService;
            this.localization          = localizationProvider;
            this.fb14FaultChecker      = fb14FaultChecker;

            // With no view, nothing is bound and no close guard is installed.
            if (this.rootView != null)
            {
                // Register UI data context and activate it.
                this.rootView.DataContext = this;
                this.rootView.IsActive    = true;

                ((IView)this.rootView).Dispose = DisposeView;

                // We should not allow to close until operation is finished.
                this.rootView.CanClose = CanCloseWindow;
            }

            if (localizationProvider != null)
            {
                // Unsubscribed in Dispose; the handler re-translates the estimated-time text.
                localizationProvider.LanguageChanging += LanguageHasBeenChanged;
            }

            // Email sending functionality
            this.EmailSendingViewModel = emailSendingViewModel;
            // Dereferenced without a null check, so a null emailSendingViewModel makes the
            // constructor throw.
            this.EmailSendingViewModel.EmailSendingCommand = new DelegateCommand(SendingEmailWithDriveRecoveryLogFile);
            this.EmailSendingViewModel.ConfigureTextProperties(
                Messages.DriveRecoveryTitle,
                Messages.DriveRecoveryEmailBodyHeader,
                Messages.DriveRecoveryFilesMissingLocally);

            // Populate commands
            this.OpenRecoverDrivePrerequisitiesCommand = new DelegateCommand(OpenRecoverDrivePrerequisitiesAsync);
            this.StartRecoveringDriveCommand          = new DelegateCommand(StartRecoveringDrive);
            // CanExecute is re-evaluated only when OnDriveRecoveryPropertyChanged calls
            // RaiseCanExecuteChanged.
            this.StartFixingFb14Command               = new DelegateCommand(FixFb14, IsReadyForFixingFb14);

            // Needs a non-null localization provider, because UpdateEstimatedTime calls it
            // directly.
            UpdateEstimatedTime();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with Failed when no valid drive port is discovered, and with Succeeded by
        /// FixFb14.
        /// </summary>
        public event EventHandler<ProgressStateEventArgs> DriveRecoveryFinished
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { driveRecoveryFinishedEvent += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { driveRecoveryFinishedEvent -= value; }
        }

        #endregion

        #region Properties

        public IDeterminateProgressViewModel DriveRecoveryProgress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return driveRecoveryProgress; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { driveRecoveryProgress = value; }
        }

        /// <summary>
        /// Every assignment raises a notification, even when the value is unchanged.
        /// </summary>
        public DriveRecoveryProgressState DriveRecoveryProgressState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return state; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {   
                state = value;

                NotifyPropertyChanged(nameof(DriveRecoveryProgressState));
            }
        }

        public IEmailOnFailureViewModel EmailSendingViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return emailSendingViewModel; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { emailSendingViewModel = value; }
        }

        public String EstimatedTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return estimatedTime; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                estimatedTime = value;

                NotifyPropertyChanged(nameof(EstimatedTime));
            }
        }

        /// <summary>
        /// Returned by CanCloseWindow, so the view's close guard follows this flag.
        /// </summary>
        public bool IsCloseEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isCloseEnable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isCloseEnable = value;

                NotifyPropertyChanged(nameof(IsCloseEnabled));
            }
        }

        /// <summary>
        /// Set only when a recovery completes without failing; the command's CanExecute queries the
        /// fault checker separately.
        /// </summary>
        public bool IsReadyToFixingFb14
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isReadyToFixingFb14; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isReadyToFixingFb14 = value;

                NotifyPropertyChanged(nameof(IsReadyToFixingFb14));
            }
        }

        public DelegateCommand OpenDravevioPrivacyPolicyInWebBrowserCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return openDravevioPrivacyPolicyInWebBrowserCommand; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { openDravevioPrivacyPolicyInWebBrowserCommand = value; }
        }

        public DelegateCommand OpenRecoverDrivePrerequisitiesCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return openRecoverDrivePrerequisitiesCommand; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { openRecoverDrivePrerequisitiesCommand = value; }
        }

        /// <summary>
        /// No state is persisted; the value is always an empty string.
        /// </summary>
        public string SerializedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return string.Empty; }
        }

        public DelegateCommand StartFixingFb14Command
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return startFixingFb14Command; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { startFixingFb14Command = value; }
        }

        public DelegateCommand StartRecoveringDriveCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return startRecoveringDriveCommand; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { startRecoveringDriveCommand = value; }
        }

        public IView View
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return rootView; }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Stores the detector used later by OpenRecoverDrivePrerequisitiesAsync. A device with a
        /// valid port skips straight to the prerequisites screen; otherwise the panel screen waits
        /// for the user. Both paths return true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Initialize(IFB14DriveExplorer driveExplorer, SerialPortDevice portAndDevice)
        {
            // Store FB14 end detection engine.
            this.driveFb14Detector = driveExplorer;

            if (portAndDevice != null && !ComPort.IsNullOrInvalid(portAndDevice.Port))
            {
                // Prepare view model and move to recovering screen
                InitializeFor(portAndDevice);

                return true;
            }

            // Marking panel screen as start screen
            this.DriveRecoveryProgressState = DriveRecoveryProgressState.PanelScreenVisibleUserActionRequired;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal static string GetLogFilePath(IDeterminateProgressViewModel model)
        {
            // A null model, or a result that is not a FirmwareUploadResult, yields an empty
            // string; otherwise the result's LogFilePath is returned.
            return !(model?.HandlerResultValue is FirmwareUploadResult operation)
                ? string.Empty
                : operation.LogFilePath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (disposed)
            {
                return;
            }

            // With disposing false, only the disposed flag is set.
            if (disposing)
            {
                if (this.localization != null)
                {
                    this.localization.LanguageChanging -= LanguageHasBeenChanged;
                    this.localization = null;
                }

                if (DriveRecoveryProgress != null)
                {
                    // Unsubscribing before disposing stops completion handling from running
                    // against a released model.
                    DriveRecoveryProgress.PropertyChanged -= OnDriveRecoveryPropertyChanged;

                    ((IDisposable)DriveRecoveryProgress).Dispose();
                    // With the model null, IsReadyForFixingFb14 returns false from then on.
                    DriveRecoveryProgress = null;
                }

                if (rootView != null)
                {
                    rootView = null;
                }

                if (fb14FaultChecker != null)
                {
                    ((IDisposable)fb14FaultChecker).Dispose();
                    fb14FaultChecker = null;
                }

                if (driveFb14Detector != null)
                {
                    ((IDisposable)driveFb14Detector).Dispose();
                    driveFb14Detector = null;
                }

                provider = null;
            }

            // Let's mark ourselves as disposed
            disposed = true;
        }

        /// <summary>
        /// Returns false when there is no progress model or it has failed. Otherwise the result
        /// depends on an active drive being present and the fault checker reporting FB14 active on
        /// it. Example: progress Succeeded, a drive present and the checker returning true gives
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsReadyForFixingFb14()
        {
            if (DriveRecoveryProgress == null
                || DriveRecoveryProgress.ProgressState == ProgressState.Failed)
            {
                return false;
            }

            return driveDiscoverer?.ActiveDrive != null
                   && fb14FaultChecker.IsFb14Active(driveDiscoverer.ActiveDrive);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeFor(SerialPortDevice driveDetails)
        {
            // Detaches from the previous model so that a replaced model cannot keep calling back.
            if (this.DriveRecoveryProgress != null)
            {
                this.DriveRecoveryProgress.PropertyChanged -= OnDriveRecoveryPropertyChanged;
            }

            // If the provider returns null, nothing is subscribed, and StartRecoveringDrive later
            // throws inside its try block, where the exception is logged.
            this.DriveRecoveryProgress = provider.GetDriveRecoveryProgressViewModel(driveDetails);

            if (this.DriveRecoveryProgress != null)
            {
                this.DriveRecoveryProgress.PropertyChanged += OnDriveRecoveryPropertyChanged;
            }

            // Notified explicitly because the private setter raises no change notification.
            NotifyPropertyChanged(nameof(DriveRecoveryProgress));

            this.DriveRecoveryProgressState = DriveRecoveryProgressState.Prerequisites;
        }

        /// <summary>
        /// Runs fire-and-forget from the command. It discovers the drive, returns if this model was
        /// disposed during the await, and otherwise either warns and finishes with Failed or
        /// prepares recovery for the found port.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void OpenRecoverDrivePrerequisitiesAsync()
        {
            // Searching automatically for the drive with FB14 active
            var driveDetails = await driveFb14Detector.DiscoverDriveWithFB14ActiveAsync();

            if (disposed)
            {
                return;
            }

            // The detector must return a non-null result, because its Port is read directly.
            if (ComPort.IsNullOrInvalid(driveDetails.Port))
            {
                messageWindow.Show(
                    DialogType.Warning,
                    new DialogConfiguration(
                        localization.GetTranslation(Core.Lib.Languages.Titles.Warning),
                        localization.GetTranslation(
                            Messages.DriveRecoveryTheControlSerialPortFailedWhileToEstablishConnection)));

                // Subscribers learn of the failure through DriveRecoveryFinished; the state
                // property is left unchanged.
                EndDriveRecoveryWithResult(ProgressState.Failed);

                return;
            }

            // Initializing recovery
            InitializeFor(driveDetails);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendingEmailWithDriveRecoveryLogFile()
        {
            // The attached path may be null before any completion, or empty when the result
            // carried no log path.
            emailService.AttachCustomFile(logFilePath);

            emailService.LogCustomInfo(localization.GetTranslation(Messages.DriveRecoveryEmailCustomInfo), string.Empty);

            emailService.SetSubject(Messages.DriveRecoveryEmailSubject);

            emailService.SendEmail();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndDriveRecoveryWithResult(ProgressState result)
        {
            // Does nothing when no handler is subscribed.
            driveRecoveryFinishedEvent?.Invoke(this, new ProgressStateEventArgs(result));
        }

        /// <summary>
        /// Acts only on notifications whose name matches the one ObtainFieldName yields for
        /// DriveRecoveryProgress, only in the DriveRecovery state, and only after IsWorkCompleted.
        /// Then it re-enables closing, logs the result, captures the log path, and picks the failed
        /// screen or computes FB14 readiness.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDriveRecoveryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != PropertyName.ObtainFieldName(() => DriveRecoveryProgress))
            {
                return;
            }

            // StartRecoveringDrive sets this state before starting work, so completion
            // notifications pass this filter.
            if (DriveRecoveryProgressState != DriveRecoveryProgressState.DriveRecovery)
            {
                return;
            }

            if (!DriveRecoveryProgress.IsWorkCompleted)
            {
                return;
            }

            IsCloseEnabled = true;

            LogRecoveryResult();

            // A sender that is not an IDeterminateProgressViewModel leaves an empty path.
            logFilePath = GetLogFilePath(sender as IDeterminateProgressViewModel);

            if (this.DriveRecoveryProgress.ProgressState == ProgressState.Failed)
            {
                DriveRecoveryProgressState = DriveRecoveryProgressState.RecoveryFailed;
            }
            else
            {
                // Every completed state other than Failed reaches this branch, not only Succeeded.
                IsReadyToFixingFb14 = fb14FaultChecker.IsFb14Active(driveDiscoverer.ActiveDrive);
            }

            // Makes the command re-run IsReadyForFixingFb14, so the fix button's enabled state
            // follows the outcome.
            if (StartFixingFb14Command != null)
                StartFixingFb14Command.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Succeeded logs product and serial number, each falling back to "Unknown". Failed logs
        /// the result message with every "ACS" removed. Any other state logs nothing. Example: the
        /// message "ACS timeout" logs the reason " timeout", keeping the leading space; a null
        /// message logs "Unknown".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogRecoveryResult()
        {
            if (DriveRecoveryProgress.ProgressState == ProgressState.Succeeded)
            {
                var productName  = UnknownValue;
                var serialNumber = UnknownValue;

                // Without an active drive, both values stay "Unknown".
                if (driveDiscoverer?.ActiveDrive != null)
                {
                    var product = driveDiscoverer.ActiveDrive.GetDeviceInfo(DevInfoCode.ProductName)?.ValueString;
                    var serial  = driveDiscoverer.ActiveDrive.GetDeviceInfo(DevInfoCode.SerialNumber)?.ValueString;

                    if (!string.IsNullOrEmpty(product))
                    {
                        productName = product;
                    }

                    if (!string.IsNullOrEmpty(serial))
                    {
                        serialNumber = serial;
                    }
                }

                logger.Info(string.Format("Drive recovery succeeded - drive: [{0}], serial number: [{1}].", productName, serialNumber));

                return;
            }

            if (DriveRecoveryProgress.ProgressState != ProgressState.Failed)
            {
                return;
            }

            var message = (DriveRecoveryProgress.HandlerResultValue as FirmwareUploadResult)?.Message;

            var reason = string.IsNullOrEmpty(message)
                ? UnknownValue
                : message.Replace("ACS", string.Empty);

            logger.Error(string.Format("Drive recovery failed - reason: [{0}].", reason));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LanguageHasBeenChanged(object sender, LanguageChangedEventArgs e)
        {
            // Keeps the estimated-time text in the newly chosen language.
            UpdateEstimatedTime();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FixFb14()
        {
            // Does no work itself; it only raises DriveRecoveryFinished with Succeeded for
            // subscribers.
            EndDriveRecoveryWithResult(ProgressState.Succeeded);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartRecoveringDrive()
        {
            // Closing is blocked before work starts so the window cannot be closed mid-recovery.
            IsCloseEnabled = false;

            DriveRecoveryProgressState = DriveRecoveryProgressState.DriveRecovery;

            try
            {
                DriveRecoveryProgress.StartWork();
            }
            catch (Exception e)
            {
                // On failure the state stays DriveRecovery, and only closing is re-enabled.
                logger.Error(e.ToString());

                IsCloseEnabled = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEstimatedTime()
        {
            // The translated template's first placeholder receives the fixed value 2.
            EstimatedTime = string.Format(localization.GetTranslation(Messages.ProgressBarEstimatedTime), 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object DisposeView()
        {
            // Clearing DataContext unbinds the view before this model releases its references.
            if (rootView != null) rootView.DataContext = null;

            // Disposing view model
            Dispose();

            // Returns null only to satisfy the delegate's object return type.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanCloseWindow()
        {
            // Installed as the view's CanClose guard, so the window cannot close while
            // IsCloseEnabled is false.
            return IsCloseEnabled;
        }
        #endregion
    }

    #endregion
}
