/*
 * Runs the recovery of a drive through a series of screens, tracked in DriveRecoveryProgressState,
 * and reports the outcome through DriveRecoveryFinished. Initialize either builds a progress view
 * model for a known port, moving to Prerequisites, or asks the user to act on the panel screen. In
 * that second case, OpenRecoverDrivePrerequisitiesCommand discovers a drive asynchronously and
 * then builds the progress view model. StartRecoveringDriveCommand blocks closing, enters
 * DriveRecovery and starts the work. When the progress view model reports completion, the handler
 * logs the result, keeps the log path for e-mail and either shows RecoveryFailed or checks whether
 * the FB14 fix can start. The current DriveRecoveryProgress instance is the shared state that the
 * handlers, commands and Dispose all work on.
 */
namespace FirmwareManager.DriveRecoveryUserInterface.ViewModels
{
    using System;
    using System.Windows;
    using Core.Common;
    using Core.Lib;
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.SerialPorts;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.ViewModel;
    using FirmwareManager.Common;
    using FirmwareManager.Common.Providers;
    using FirmwareManager.DriveRecoveryUserInterface.Models;
    using FirmwareManager.DriveRecoveryUserInterface.Providers;
    using FirmwareManager.DriveRecoveryUserInterface.Views;
    using FirmwareManager.FirmwareUpload;
    using Microsoft.Practices.Prism.Commands;

    /// <summary>
    /// This ViewModel controls the drive recovery.
    /// </summary>
    internal class DriveRecoveryViewModel : BaseViewModel, IViewModel
    {
        #region Fields

        /// <summary>
        /// Prefix for the localization keys given to the e-mail view model; for example, the first
        /// key becomes "FirmwareManager/DriveRecoveryUserInterface/Views/DriveRecoveryHeader".
        /// </summary>
        private const string baseLocalizationXPath = "FirmwareManager/DriveRecoveryUserInterface/Views";
        /// <summary>
        /// Passed as argument {0} of the translated estimated-time template in SetTexts, so the
        /// placeholder renders as 2.
        /// </summary>
        private const int estimatedTimeInMinutes = 2;
        private const string estimatedTimeStringXPath = "/FirmwareManager/Views/ProcessBar/EstimatedTime";
        /// <summary>
        /// CR LF pairs in a failure message are replaced by a space, so each error log entry stays
        /// on one line.
        /// </summary>
        private const string logLineBreak = "\r\n";
        private const string recoveryFailedLogFormat = "Recovery pack failed: {0}";
        private const string recoverySucceededLogFormat = "Recovery pack succeeded. Drive's serial number: {0}. Drive's firmware version: {1}.";
        /// <summary>
        /// Fallback logged when the serial number, the firmware version or the failure message is
        /// missing or empty.
        /// </summary>
        private const string unknownString = "unknown";
        private readonly IEmailService emailService;
        private IActiveDriveService activeDriveService;
        private ICustomLogger customLogger;
        /// <summary>
        /// Makes Dispose run only once, and lets the async prerequisites handler stop if the view
        /// model was disposed while discovery was awaited.
        /// </summary>
        private bool disposedValue = false;
        /// <summary>
        /// Set only when recovery work completes; OnSendEmail attaches whatever value it holds,
        /// which is null before any run has finished.
        /// </summary>
        private string driveRecoveryLogPath;
        private DriveRecoveryProgressState driveRecoveryProgressState;
        private string estimatedTime;
        /// <summary>
        /// Comes from Initialize rather than the constructor; used for drive discovery and disposed
        /// by this view model.
        /// </summary>
        private IFB14DriveExplorer fb14DriveExplorer;
        private IFb14FaultChecker fb14FaultChecker;
        /// <summary>
        /// Starts true and is false only while recovery work is running; the view's CanClose
        /// delegate reads it.
        /// </summary>
        private bool isCloseEnabled = true;
        private bool isReadyToFixingFb14;
        private ILocalizationProvider localizationProvider;
        private IMessageWindowService messageWindowService;
        private IViewWithClosing view;
        private IDriveRecoveryProcedureViewModelProvider viewModelProvider;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveRecoveryViewModel"/> class.
        /// </summary>
        /// <param name="view">The drive recovery view.</param>
        /// <param name="viewModelProvider">The view model provider.</param>
        /// <param name="customLogger">The custom logger.</param>
        /// <param name="activeDriveService">The active drive service.</param>
        /// <param name="messageWindowService">The message window service.</param>
        /// <param name="localizationProvider">The localization provider.</param>
        /// <param name="emailSendingViewModel">The email sending view model.</param>
        /// <param name="fb14FaultChecker">The FB14 faults checker.</param>
        /// <param name="emailService">The email service.</param>
        public DriveRecoveryViewModel(
            DriveRecoveryView view,
            IDriveRecoveryProcedureViewModelProvider viewModelProvider,
            ICustomLogger customLogger,
            IActiveDriveService activeDriveService,
            IMessageWindowService messageWindowService,
            ILocalizationProvider localizationProvider,
            IEmailOnFailureViewModel emailSendingViewModel,
            IFb14FaultChecker fb14FaultChecker,
            IEmailService emailService)
        {
            this.fb14FaultChecker = fb14FaultChecker;
            this.localizationProvider = localizationProvider;
            this.messageWindowService = messageWindowService;
            this.customLogger = customLogger;
            this.viewModelProvider = viewModelProvider;
            this.activeDriveService = activeDriveService;
            this.emailService = emailService;
            this.view = view;
            if (this.view != null)
            {
                // Binds the view to this instance before the delegates below are wired up.
                this.view.DataContext = this;
                this.view.IsActive = true;
                // The view's dispose hook clears the DataContext first, so bindings stop reading
                // the view model before it tears down its state; the null return is only the
                // delegate's result.
                this.view.Dispose = () =>
                {
                    if (this.view != null) this.view.DataContext = null;
                    this.Dispose();
                    return null;
                };

                // Evaluated each time a close is attempted, so the window cannot close while
                // IsCloseEnabled is false.
                this.view.CanClose = () => this.IsCloseEnabled;
            }

            if (localizationProvider != null)
            {
                // Keeps EstimatedTime in the current language; Dispose removes this handler again.
                localizationProvider.LanguageChanging += this.OnLocalizationProvider_LanguageChanging;
            }

            // emailSendingViewModel must not be null, because the next two lines dereference it.
            this.EmailSendingViewModel = emailSendingViewModel;
            this.EmailSendingViewModel.EmailSendingCommand = new DelegateCommand(this.OnSendEmail);
            // The three keys are built from baseLocalizationXPath, so they move together if that
            // prefix changes.
            this.EmailSendingViewModel.ConfigureTextProperties(
                baseLocalizationXPath + "/DriveRecoveryHeader",
                baseLocalizationXPath + "/ProgressBarRecoveryFailed",
                baseLocalizationXPath + "/ProgressBarFailedRecover");

            // Create commands and their respective CanExecute properties.
            this.OpenRecoverDrivePrerequisitiesCommand = new DelegateCommand(this.OnOpenRecoverDrivePrerequisities);
            this.StartRecoveringDriveCommand = new DelegateCommand(this.OnStartRecoveringDrive);
            // CanStartFixingFb14 is only re-queried when RaiseCanExecuteChanged is called after
            // recovery completes, so the command's enabled state is otherwise stale.
            this.StartFixingFb14Command = new DelegateCommand(this.OnStartFixingFb14, this.CanStartFixingFb14);

            // Fills EstimatedTime once at construction; OnLocalizationProvider_LanguageChanging
            // refreshes it later.
            this.SetTexts();
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Event fired when the drive recovery finished.
        /// </summary>
        public event EventHandler<ProgressStateEventArgs> DriveRecoveryFinished;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets the DriveRecoveryProgress view model.
        /// </summary>
        /// <value>
        /// The drive recovery progress.
        /// </value>
        public IDeterminateProgressViewModel DriveRecoveryProgress
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the drive recovery progress state.
        /// </summary>
        /// <value>
        /// The drive recovery progress state.
        /// </value>
        public DriveRecoveryProgressState DriveRecoveryProgressState
        {
            get => driveRecoveryProgressState;
            set
            {
                // Raises change notification on every assignment, even if the value is unchanged,
                // so bound screens always re-evaluate.
                this.driveRecoveryProgressState = value;
                this.NotifyPropertyChanged(nameof(this.DriveRecoveryProgressState));
            }
        }

        /// <summary>
        /// Gets or sets the email sending view model.
        /// </summary>
        public IEmailOnFailureViewModel EmailSendingViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the estimated time.
        /// </summary>
        /// <value>
        /// The estimated time.
        /// </value>
        public string EstimatedTime
        {
            get => this.estimatedTime;
            set
            {
                this.estimatedTime = value;
                NotifyPropertyChanged(nameof(EstimatedTime));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether closing the window is enabled.
        /// </summary>
        public bool IsCloseEnabled
        {
            get => this.isCloseEnabled;
            set
            {
                this.isCloseEnabled = value;
                this.NotifyPropertyChanged(nameof(this.IsCloseEnabled));
            }
        }

        /// <summary>
        /// Gets or sets whether the error on FB14 can be fixed.
        /// </summary>
        /// <value>
        /// <c>true</c> if it can be fixed; otherwise <c>false</c>.
        /// </value>
        public bool IsReadyToFixingFb14
        {
            get => isReadyToFixingFb14;
            set
            {
                this.isReadyToFixingFb14 = value;
                this.NotifyPropertyChanged(nameof(this.IsReadyToFixingFb14));
            }
        }

        /// <summary>
        /// Gets or sets the open DRAVEVIO Privacy Policy in web browser command.
        /// </summary>
        public DelegateCommand OpenDravevioPrivacyPolicyInWebBrowserCommand { get; set; }

        /// <summary>
        /// Gets the open recover drive prerequisities command.
        /// </summary>
        public DelegateCommand OpenRecoverDrivePrerequisitiesCommand { get; private set; }

        /// <summary>
        /// Gets the serialized state.
        /// </summary>
        public string SerializedState
        {
            get
            {
                // No part of the recovery state is serialized; the property always returns an
                // empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the start fixing FB14 command.
        /// </summary>
        public DelegateCommand StartFixingFb14Command { get; private set; }

        /// <summary>
        /// Gets the start recovering drive command.
        /// </summary>
        public DelegateCommand StartRecoveringDriveCommand { get; private set; }

        /// <summary>
        /// Gets the view.
        /// </summary>
        public IView View => this.view;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes the specified serial port.
        /// </summary>
        /// <param name="driveExplorer">The FB14 drive port explorer.</param>
        /// <param name="portAndDevice">The serial port.</param>
        /// <returns>
        /// bool - True if initialized successfully; otherwise false.
        /// </returns>
        public bool Initialize(
            IFB14DriveExplorer driveExplorer,
            SerialPortDevice portAndDevice)
        {
            // Stored before the port check, so that discovery through the prerequisites command
            // still works when no usable port was passed.
            this.fb14DriveExplorer = driveExplorer;
            // A null device or an invalid port means the user must act first; otherwise the
            // progress view model for that port is built and the flow jumps straight to
            // Prerequisites.
            if (portAndDevice == null || ComPort.IsNullOrInvalid(portAndDevice.Port))
            {
                this.DriveRecoveryProgressState = DriveRecoveryProgressState.PanelScreenVisibleUserActionRequired;
            }
            else
            {
                this.CreateDriveRecoveryProgress(portAndDevice);
            }

            // Returns true on both branches.
            return true;
        }

        /// <summary>
        /// Gets the log file's path.
        /// </summary>
        /// <param name="model">The model DataContext.</param>
        /// <returns>The log file's path.</returns>
        protected internal static string GetLogFilePath(IDeterminateProgressViewModel model)
        {
            // Returns an empty string when there is no model or when its result is not a
            // FirmwareUploadResult, for example when the work produced a different result type.
            if (model == null)
            {
                return string.Empty;
            }

            if (!(model.HandlerResultValue is FirmwareUploadResult firmwareUploadResult))
            {
                return string.Empty;
            }

            return firmwareUploadResult.LogFilePath;
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            // Runs once: it unsubscribes from both event sources so no callback reaches a disposed
            // instance, and disposes the progress view model, fault checker and drive explorer.
            // The view reference is only dropped, not disposed. disposedValue is set even when
            // disposing is false.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.localizationProvider != null)
                    {
                        localizationProvider.LanguageChanging -= this.OnLocalizationProvider_LanguageChanging;
                        this.localizationProvider = null;
                    }

                    if (this.DriveRecoveryProgress != null)
                    {
                        // Unsubscribes before disposing, so the completion handler cannot fire on
                        // a progress view model that is being torn down.
                        this.DriveRecoveryProgress.PropertyChanged -= this.OnDriveRecoveryProgressNotifyPropertyChanged;
                        this.DriveRecoveryProgress.Dispose();
                        this.DriveRecoveryProgress = null;
                    }

                    if (this.view != null)
                    {
                        this.view = null;
                    }

                    if (this.fb14FaultChecker != null)
                    {
                        this.fb14FaultChecker.Dispose();
                        this.fb14FaultChecker = null;
                    }

                    if (this.fb14DriveExplorer != null)
                    {
                        this.fb14DriveExplorer.Dispose();
                        this.fb14DriveExplorer = null;
                    }

                    this.viewModelProvider = null;
                    this.localizationProvider = null;
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Determines whether fixing FB14 can be started.
        /// </summary>
        /// <returns>
        /// <c>true</c> if fixing FB14 can be started; otherwise <c>false</c>.
        /// </returns>
        private bool CanStartFixingFb14()
        {
            // False when there is no progress view model, when the run failed or when no drive is
            // active; otherwise the fault checker decides whether FB14 is still active on the
            // active drive.
            if (this.DriveRecoveryProgress == null)
            {
                return false;
            }

            if (this.DriveRecoveryProgress.ProgressState == ProgressState.Failed)
            {
                return false;
            }

            if (this.activeDriveService?.ActiveDrive == null)
            {
                return false;
            }

            return this.fb14FaultChecker.IsFb14Active(this.activeDriveService.ActiveDrive);
        }

        private void CreateDriveRecoveryProgress(SerialPortDevice portAndDevice)
        {
            // Detaches from the previous instance so its late notifications are ignored; the old
            // instance is not disposed here.
            if (this.DriveRecoveryProgress != null)
            {
                this.DriveRecoveryProgress.PropertyChanged -= this.OnDriveRecoveryProgressNotifyPropertyChanged;
            }

            // The provider may return null, in which case nothing is subscribed but the state
            // still moves to Prerequisites.
            this.DriveRecoveryProgress = this.viewModelProvider.GetDriveRecoveryProgressViewModel(portAndDevice);
            if (this.DriveRecoveryProgress != null)
            {
                this.DriveRecoveryProgress.PropertyChanged += this.OnDriveRecoveryProgressNotifyPropertyChanged;
            }

            // The property has a private auto-setter that does not notify, so the change is
            // announced here.
            this.NotifyPropertyChanged(nameof(this.DriveRecoveryProgress));
            this.DriveRecoveryProgressState = DriveRecoveryProgressState.Prerequisites;
        }

        /// <summary>
        /// Logs at info level on success and at error level on failure; any other state logs
        /// nothing. Example: a message "Timeout\r\nRetry" is logged as "Recovery pack failed:
        /// Timeout Retry".
        /// </summary>
        private void LogDriveRecoveryProgress()
        {
            if (this.DriveRecoveryProgress.ProgressState == ProgressState.Succeeded)
            {
                string serialNumberText = unknownString;
                string firmwareVersionText = unknownString;

                if (this.activeDriveService?.ActiveDrive != null)
                {
                    // GetDeviceInfo may return null; the null-conditional then yields null, and
                    // unknownString is kept.
                    string serialNumber = this.activeDriveService.ActiveDrive.GetDeviceInfo(DevInfoCode.SERIAL)?.ValueString;
                    string firmwareVersion = this.activeDriveService.ActiveDrive.GetDeviceInfo(DevInfoCode.SW_VERSION_FW)?.ValueString;

                    if (!string.IsNullOrEmpty(serialNumber))
                    {
                        serialNumberText = serialNumber;
                    }

                    if (!string.IsNullOrEmpty(firmwareVersion))
                    {
                        firmwareVersionText = firmwareVersion;
                    }
                }

                this.customLogger.Info(string.Format(recoverySucceededLogFormat, serialNumberText, firmwareVersionText));
            }
            else if (this.DriveRecoveryProgress.ProgressState == ProgressState.Failed)
            {
                FirmwareUploadResult model = this.DriveRecoveryProgress.HandlerResultValue as FirmwareUploadResult;

                string errorMessage;
                if (!string.IsNullOrEmpty(model?.Message))
                {
                    errorMessage = model.Message.Replace(logLineBreak, " ");
                }
                else
                {
                    errorMessage = unknownString;
                }

                this.customLogger.Error(string.Format(recoveryFailedLogFormat, errorMessage));
            }
        }

        /// <summary>
        /// Possible outcomes of the drive recovery.
        /// </summary>
        /// <param name="state">The ProgressState that specifies the outcome.</param>
        private void OnDriveRecoveryFinished(ProgressState state)
        {
            // The null-conditional invoke makes raising the event harmless when no one has
            // subscribed.
            this.DriveRecoveryFinished?.Invoke(this, new ProgressStateEventArgs(state));
        }

        private void OnDriveRecoveryProgressNotifyPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Acts only on ProgressState changes that occur during the DriveRecovery screen after
            // the work has completed, so updates made while on the prerequisites screen are
            // ignored.
            if (e.PropertyName == nameof(this.DriveRecoveryProgress.ProgressState)
                && this.DriveRecoveryProgressState == DriveRecoveryProgressState.DriveRecovery
                && this.DriveRecoveryProgress.IsWorkCompleted)
            {
                // Closing is re-enabled whatever the outcome.
                this.IsCloseEnabled = true;
                this.LogDriveRecoveryProgress();
                // Reads the path from the sender, which is the subscribed progress view model; it
                // is empty if no FirmwareUploadResult is present.
                this.driveRecoveryLogPath = DriveRecoveryViewModel.GetLogFilePath(sender as IDeterminateProgressViewModel);
                if (this.DriveRecoveryProgress.ProgressState == ProgressState.Failed)
                {
                    this.DriveRecoveryProgressState = DriveRecoveryProgressState.RecoveryFailed;
                }
                else
                {
                    // On success the screen stays in DriveRecovery, and this flag shows whether
                    // FB14 is still active and can be fixed next.
                    this.IsReadyToFixingFb14 = this.fb14FaultChecker.IsFb14Active(this.activeDriveService.ActiveDrive);
                }

                // Lets the fix command re-evaluate CanStartFixingFb14 now that the outcome is
                // known.
                this.StartFixingFb14Command?.RaiseCanExecuteChanged();
            }
        }

        private void OnLocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            this.SetTexts();
        }

        private async void OnOpenRecoverDrivePrerequisities()
        {
            // An async void handler: it awaits discovery on the caller's context, and any
            // exception from that call is raised on that context.
            SerialPortDevice port = await this.fb14DriveExplorer.DiscoverDriveWithFB14ActiveAsync();

            // The window may have been closed and this instance disposed while discovery was
            // running.
            if (this.disposedValue)
            {
                return;
            }

            // Without a valid port, the user is told that no drive was found and the flow ends
            // with Failed; otherwise the found port goes through the same setup as in Initialize.
            if (ComPort.IsNullOrInvalid(port.Port))
            {
                this.messageWindowService.Show(
                    DialogType.Information,
                    new DialogConfiguration(
                        this.localizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/NoDriveFound"),
                        this.localizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/Error"), Guid.Empty));
                this.OnDriveRecoveryFinished(ProgressState.Failed);
                return;
            }

            this.CreateDriveRecoveryProgress(port);
        }

        private void OnSendEmail()
        {
            // Attaches the log path kept from the last completed run, then adds the translated
            // serial-number label with an empty value.
            this.emailService.AttachCustomFile(this.driveRecoveryLogPath);
            this.emailService.LogCustomInfo(this.localizationProvider.GetTranslation("/FirmwareManager/Common/FirmwareManagerFailureEmail/Body/DriveSerialNumber"), string.Empty);
            // Receives the localization key itself rather than a translated string, unlike the
            // label above.
            this.emailService.SetSubject("/FirmwareManager/Common/FirmwareManagerFailureEmail/SubjectDriveRecovery");
            this.emailService.SendEmail();
        }

        private void OnStartFixingFb14()
        {
            // Finishes this flow as Succeeded so that a subscriber can move on to the FB14 fix.
            this.OnDriveRecoveryFinished(ProgressState.Succeeded);
        }

        private void OnStartRecoveringDrive()
        {
            // Both steps come before StartWork: if completion were reported synchronously, the
            // handler would still see the DriveRecovery state and react.
            this.IsCloseEnabled = false;
            this.DriveRecoveryProgressState = DriveRecoveryProgressState.DriveRecovery;
            try
            {
                this.DriveRecoveryProgress.StartWork();
            }
            catch (Exception ex)
            {
                // On an exception the error is logged and closing is re-enabled, but the state
                // stays DriveRecovery.
                this.customLogger.Error(ex.ToString());
                this.IsCloseEnabled = true;
            }
        }

        private void SetTexts()
        {
            // The translated template receives estimatedTimeInMinutes as argument {0}.
            this.EstimatedTime = string.Format(this.localizationProvider.GetTranslation(estimatedTimeStringXPath), estimatedTimeInMinutes);
        }

        #endregion Methods
    }
}
