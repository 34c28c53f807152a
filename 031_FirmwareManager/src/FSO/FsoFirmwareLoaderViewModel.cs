/*
 * Hosts the view model that walks a connected drive through an FSO firmware update: login, reading
 * module data, package selection with a disclaimer, upload, and a summary. A Stateless state
 * machine holds the workflow step, and its State property mirrors the machine for the view. Child
 * view models report progress by publishing events on the shared aggregator, tagged with this
 * instance's identifier. Each handler ignores events carrying another identifier and fires the
 * matching trigger. Callers must call AttachToDrive before InitializeAndLogin, because login
 * authorizes against the attached drive and the reading step needs the container.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.OperatingSystem;
using Core.Lib.ViewModel;
using Core.Lib.ViewModel.Events;
using Core.Safety;
using Core.UserControls;
using Core.UserControls.DisclaimerDialogServices;
using Core.UserControls.PasswordDialogServices;
using FirmwareManager.FirmwareLoader;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using PdfControlLibrary;
using Stateless;
using System;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace FirmwareManager.FSO
{
    /// <summary>Represents the FSO firmware loader.</summary>
    /// <seealso cref="Core.Lib.ViewModel.BaseViewModel" />
    /// <seealso cref="Core.Lib.Interface.IDriveViewModel" />
    internal class FsoFirmwareLoaderViewModel : BaseViewModel, IDriveViewModel
    {
        private readonly IDisclaimerDialogService disclaimerDialogService;
        private readonly IEventAggregator eventAggregator;
        private readonly IFileSystem fileSystem;
        private readonly PasswordDialogConfiguration passwordDialogConfiguration;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        private readonly IPasswordDialogService passwordDialogService;
        private readonly PdfLaunchManager pdfLaunchManager;
        private readonly IProcessExecutor processExecutor;
        private readonly ISafetyAuthorizer safetyAuthorizer;
        /// <summary>
        /// Shared with the reading view model at login and later given the selected package path in
        /// OnStartUpdateProcess; disposed and cleared in Dispose.
        /// </summary>
        private IFsoPackageReader fsoFirmwarePackageReader;
        /// <summary>
        /// Carries the drive master password set by InitializeAndLogin and is passed to both the
        /// reading and the uploading view models, so they work with the authorized session.
        /// </summary>
        private IFsoWorkHandlerContext fsoWorkHandlerContext;
        /// <summary>
        /// Random per instance and handed to every child view model; aggregator handlers drop any
        /// event whose Identifier differs, so events published for other loader instances never
        /// move this state machine.
        /// </summary>
        private Guid identifier = Guid.NewGuid();
        /// <summary>
        /// Backing field for State, kept in step with stateMachine by its OnTransitioned callback
        /// rather than being set directly elsewhere.
        /// </summary>
        private FirmwareLoaderState state;
        private StateMachine<FirmwareLoaderState, FirmwareLoaderTrigger> stateMachine;
        private IUiDriveContainer uiDriveContainer;
        /// <summary>
        /// Built lazily by the View getter through CreateView, so it exists only once something
        /// asks for it.
        /// </summary>
        private IView view;
        private IFsoFirmwareUploadSummaryViewModel fsoFirmwareUploadSummaryViewModel;
        private IFsoReadingInformationViewModel fsoReadingInformationViewModel;
        private IFsoUpdateInformationViewModel fsoUpdateInformationViewModel;
        private IFsoUploadingProcessViewModel uploadingProcessViewModel;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FsoFirmwareLoaderViewModel(
            ICustomLogger logger,
            IEventAggregator eventAggregator,
            IUiDriveContainer uiDriveContainer,
            IFsoUpdateInformationViewModel fsoUpdateInformationViewModel,
            IFsoUploadingProcessViewModel uploadingProcessViewModel,
            IFsoFirmwareUploadSummaryViewModel fsoFirmwareUploadSummaryViewModel,
            ILocalizationProvider localizationProvider,
            ISafetyAuthorizer safetyAuthorizer,
            IDisclaimerDialogService disclaimerDialogService,
            IPasswordDialogService passwordDialogService,
            IFileSystem fileSystem,
            PdfLaunchManager pdfLaunchManager,
            IFsoReadingInformationViewModel fsoReadingInformationViewModel,
            IFsoWorkHandlerContext fsoWorkHandlerContext,
            IFsoPackageReader fsoFirmwareReader,
            IProcessExecutor processExecutor
            )
        {
            this.UploadingProcessViewModel = uploadingProcessViewModel;
            this.FsoFirmwareUploadSummaryViewModel = fsoFirmwareUploadSummaryViewModel;
            this.FsoReadingInformationViewModel = fsoReadingInformationViewModel;

            this.safetyAuthorizer = safetyAuthorizer;
            this.disclaimerDialogService = disclaimerDialogService;
            this.passwordDialogService = passwordDialogService;
            this.fileSystem = fileSystem;
            this.logger = logger;
            this.pdfLaunchManager = pdfLaunchManager;
            this.localizationProvider = localizationProvider;
            this.FsoUpdateInformationViewModel = fsoUpdateInformationViewModel;
            this.fsoWorkHandlerContext = fsoWorkHandlerContext;
            this.eventAggregator = eventAggregator;
            this.uiDriveContainer = uiDriveContainer;
            this.fsoFirmwarePackageReader = fsoFirmwareReader;
            this.processExecutor = processExecutor;
            // The state machine is built before subscribing to the aggregator, so any incoming
            // event finds triggers it can fire.
            this.ConfigureStateMachine();
            this.SubscribeToEventAggregator();
            // Runs after safetyAuthorizer is assigned, because the dialog's input restrictions
            // read the minimum and maximum FSO password lengths from it.
            this.passwordDialogConfiguration = this.CreatePasswordDialogConfiguration();
        }

        /// <summary>
        /// Gets a value indicating whether this instance can close.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can close; otherwise, <c>false</c>.
        /// </value>
        public bool CanClose
        {
            // Closing is blocked while either the upload or the data reading is running; the
            // view's CanClose delegate calls this getter on demand, so the answer is always
            // current.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return !this.UploadingProcessViewModel.IsProcessRunning && !this.FsoReadingInformationViewModel.IsProcessRunning; }
        }

        /// <summary>
        /// Gets or sets the fso firmware upload summary view model.
        /// </summary>
        /// <value>
        /// The fso firmware upload summary view model.
        /// </value>
        public IFsoFirmwareUploadSummaryViewModel FsoFirmwareUploadSummaryViewModel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.fsoFirmwareUploadSummaryViewModel; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.fsoFirmwareUploadSummaryViewModel = value; }
        }

        /// <summary>
        /// Gets or sets the fso reading information view model.
        /// </summary>
        /// <value>
        /// The fso reading information view model.
        /// </value>
        public IFsoReadingInformationViewModel FsoReadingInformationViewModel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.fsoReadingInformationViewModel; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.fsoReadingInformationViewModel = value; }
        }

        /// <summary>
        /// Gets or sets the fso update information view model.
        /// </summary>
        /// <value>
        /// The fso update information view model.
        /// </value>
        public IFsoUpdateInformationViewModel FsoUpdateInformationViewModel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.fsoUpdateInformationViewModel; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.fsoUpdateInformationViewModel = value; }
        }

        /// <summary>
        /// Gets the serialized state.
        /// </summary>
        /// <value>
        /// The serialized state.
        /// </value>
        public string SerializedState
        {
            // Always empty; this loader keeps no state to restore.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public FirmwareLoaderState State
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.state; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Skipping equal values avoids raising PropertyChanged when a transition or the
                // initial sync would leave the state unchanged.
                if (this.state == value)
                {
                    return;
                }

                this.state = value;
                this.NotifyPropertyChanged(nameof(this.State));
            }
        }

        /// <summary>
        /// Gets or sets the uploading process view model.
        /// </summary>
        /// <value>
        /// The uploading process view model.
        /// </value>
        public IFsoUploadingProcessViewModel UploadingProcessViewModel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.uploadingProcessViewModel; }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set { this.uploadingProcessViewModel = value; }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <value>
        /// The view.
        /// </value>
        public IView View
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // First access creates the view with this instance as its DataContext; later
                // accesses return the same instance.
                if (this.view == null)
                {
                    this.CreateView();
                }

                return this.view;
            }
        }

        /// <summary>
        /// Attaches to drive.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AttachToDrive(int channel, int node)
        {
            // The container must be attached before handlers are subscribed, since
            // AttachEventHandlers subscribes through it; the same handlers are removed again on
            // failed login and during the upload state.
            this.uiDriveContainer.AttachToDrive(channel, node);

            this.AttachEventHandlers();
        }

        /// <summary>
        /// Initialize firmware loader.
        /// </summary>
        /// <returns>Value indicating whether the initialization process has finished successfully or not.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool InitializeAndLogin()
        {
            // Cleared first so a failed login leaves no earlier password in the shared context.
            this.fsoWorkHandlerContext.Password = string.Empty;

            // On success the password is stored in the context before reading starts, because the
            // reading view model receives that context; its completion event then drives the first
            // transition.
            if (this.LoadFindDriveMasterPassword(out var driveMasterPassword))
            {
                this.logger.Info("Login has succeeded, firmware loader started");
                this.fsoWorkHandlerContext.Password = driveMasterPassword;
                this.FsoReadingInformationViewModel.Initialize(this.identifier, this.uiDriveContainer, this.fsoFirmwarePackageReader, this.fsoWorkHandlerContext);
                return true;
            }

            // The handlers attached by AttachToDrive are removed so a loader that failed to log in
            // no longer reacts to drive connection or authentication changes.
            this.logger.Info("Login has failed, firmware loader stopped");
            this.DetachEventHandlers();
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on an explicit dispose; the finalizer path does
            // nothing.
            if (disposing == false)
            {
                return;
            }

            // Child view models and the package reader go first. Aggregator and drive handlers are
            // removed next, and the context and drive container come last. DetachEventHandlers
            // needs uiDriveContainer to still be non-null, so the container must stay alive until
            // after it runs.
            this.fsoFirmwarePackageReader?.Dispose();
            this.fsoFirmwarePackageReader = null;

            this.FsoFirmwareUploadSummaryViewModel?.Dispose();
            this.FsoFirmwareUploadSummaryViewModel = null;

            this.FsoReadingInformationViewModel?.Dispose();
            this.FsoReadingInformationViewModel = null;

            this.FsoUpdateInformationViewModel?.Dispose();
            this.FsoUpdateInformationViewModel = null;

            this.UploadingProcessViewModel?.Dispose();
            this.UploadingProcessViewModel = null;

            // Prevents the aggregator from calling into this instance after its child view models
            // have been nulled out.
            this.UnsubscribeFromEventAggregator();

            this.DetachEventHandlers();

            this.fsoWorkHandlerContext?.Dispose();
            this.fsoWorkHandlerContext = null;

            if (this.uiDriveContainer != null)
            {
                this.uiDriveContainer.Dispose();
                this.uiDriveContainer = null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            // Reacts only to a drive losing authentication; null arguments and gained
            // authentication are ignored.
            if (e == null || e.IsUserAuthenticated)
            {
                return;
            }

            this.Close(e.Drive);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Close(IBaseDrive e)
        {
            // Publishes a close request carrying this view model's type and the drive; whichever
            // subscriber handles it decides how the loader is closed.
            this.eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Publish(new DriveViewModelCloseRequestedEventArgs(this.GetType(), e));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateView()
        {
            // IsActive starts as true only when the drive is known and connected, and later
            // changes come from OnDriveConnectionStatusChanged. The Dispose delegate detaches the
            // DataContext before disposing this view model, so the view stops binding to a
            // disposed instance.
            this.view = new FsoFirmwareLoaderView
            {
                DataContext = this,
                IsActive = this.uiDriveContainer?.Drive?.IsConnected == true,
                CanClose = () => this.CanClose,
                Dispose = () => { this.view.DataContext = null; this.Dispose(); return null; }
            };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private PasswordDialogConfiguration CreatePasswordDialogConfiguration()
        {
            // The input restrictions take their length limits from the safety authorizer, and the
            // trailing command lets the dialog open the FSO manual through
            // ClickExportButtonHandler.
            return new PasswordDialogConfiguration(
                Resources.EnterDriveMasterPasswordWindowTitle,
                Resources.EnterDriveMasterPasswordGroupBoxTitle,
                Resources.RequiredLengthMessage,
                "{0}/{1}",
                Resources.MasterPasswordLansaraMessageFormat,
                Resources.RequestDriveMasterPasswordMessage,
                Resources.EnterDriveMasterPasswordWindowTitle,
                Resources.PasswordTooltip,
                Resources.PasswordCharacterRestrictionsTooltip,
                new InputRestrictions(InputType.DriveMasterPassword, this.safetyAuthorizer.MaxFsoPasswordLength, this.safetyAuthorizer.MinFsoPasswordLength),
                new DelegateCommand(this.ClickExportButtonHandler));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Paragraph CreateSinglDisclaimerParagraph(string text, bool addLineBreak = true, string hyperlinkText = null, DelegateCommand hyperlinkCommand = null)
        {
            // Only the plain text is translated here; hyperlink text is used exactly as passed, so
            // callers translate it themselves when needed.
            return new Paragraph
            {
                PlainText = this.localizationProvider.GetTranslation(text),
                AddLineBreak = addLineBreak,
                HyperlinkText = hyperlinkText,
                HyperlinkCommand = hyperlinkCommand
            };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetFirmwareLocation()
        {
            // Resolves the manual path relative to the running executable's directory; if that
            // lookup throws, the error is logged and an empty path is returned.
            string uploaderDirectoryName;
            try
            {
                uploaderDirectoryName = this.fileSystem.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex.Message);
                return string.Empty;
            }

            // For an executable at C:\App\Tool.exe this yields C:\App\FSO\Firmware\Manual.pdf.
            var firmwareLocation = this.fileSystem.Path.Combine(uploaderDirectoryName, "FSO", "Firmware", "Manual.pdf");

            this.logger.Debug($"The firmware filder is: {firmwareLocation}");
            return firmwareLocation;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClickExportButtonHandler()
        {
            this.logger.Debug("Opening the FSO manual.");
            // An empty location from GetFirmwareLocation is passed on unchanged to the PDF
            // launcher.
            this.pdfLaunchManager.OpenFileInAcrobatReaderAtPage(this.GetFirmwareLocation(), 332);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ConsumeFireForFsoFirmwareUpdateEvents(IdentifiableEventArgs e, FirmwareLoaderTrigger trigger)
        {
            // Events for other loader instances and null arguments are dropped before anything is
            // logged or fired.
            if (e == null || e.Identifier != this.identifier)
            {
                return;
            }

            this.logger.Debug($"Current state is: {Enum.GetName(typeof(FirmwareLoaderState), this.stateMachine.State)}");
            this.logger.Debug($"Firing trigger: {Enum.GetName(typeof(FirmwareLoaderTrigger), trigger)}.");

            // A trigger not permitted in the current state is swallowed by the empty
            // OnUnhandledTrigger handler instead of throwing.
            this.stateMachine.Fire(trigger);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ConfigureStateMachine()
        {
            // The workflow starts in ReadingData. DataReadingFinished leads to PackageSelection,
            // and LoadingPackageAccepted leads to BackupUploadAndRestore. From there an aborted
            // upload returns to PackageSelection and a finished one goes to Summary, which has no
            // configured exits.
            this.stateMachine = new StateMachine<FirmwareLoaderState, FirmwareLoaderTrigger>(FirmwareLoaderState.ReadingData);

            this.stateMachine.Configure(FirmwareLoaderState.ReadingData)
                .Permit(FirmwareLoaderTrigger.DataReadingFinished, FirmwareLoaderState.PackageSelection);

            this.stateMachine.Configure(FirmwareLoaderState.PackageSelection)
                .Permit(FirmwareLoaderTrigger.LoadingPackageAccepted, FirmwareLoaderState.BackupUploadAndRestore);

            // While the upload runs, drive connection and authentication handlers are detached, so
            // those events neither deactivate the view nor request a close. Leaving the state by
            // either trigger reattaches them.
            this.stateMachine.Configure(FirmwareLoaderState.BackupUploadAndRestore)
                .OnEntry(this.DetachEventHandlers)
                .Permit(FirmwareLoaderTrigger.FirmwareUploadAborted, FirmwareLoaderState.PackageSelection)
                .Permit(FirmwareLoaderTrigger.FirmwareUploadFinished, FirmwareLoaderState.Summary)
                .OnExit(this.AttachEventHandlers);

            // Stateless throws on a trigger the current state does not permit; this empty handler
            // turns such triggers into no-ops, for example a repeated FirmwareUploadFinished while
            // already in Summary.
            this.stateMachine.OnUnhandledTrigger((stateParam, triggerParam) =>
            {
            });

            // Every completed transition is copied into State so the view sees the new step
            // through PropertyChanged.
            this.stateMachine.OnTransitioned(transition => this.State = transition.Destination);

            // OnTransitioned does not fire for the initial state, so State is synced by hand once.
            this.State = this.stateMachine.State;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LoadFindDriveMasterPassword(out string driveMasterPassword)
        {
            // If the drive authorizes without a password, the authorizer's default password is
            // used and no dialog is shown.
            if (this.safetyAuthorizer.Authorize(this.uiDriveContainer.Drive))
            {
                driveMasterPassword = this.safetyAuthorizer.DefaultPassword;

                this.logger.Info("Path to Find drive does not require from user to enter password. Using default drive master password.");

                return true;
            }

            // The dialog repeats until a password authorizes or the user cancels. After the first
            // rejected attempt, the main message switches to the verifying message. A missing
            // dialog result is tried as an empty password.
            this.passwordDialogConfiguration.MainMessageXPath = Resources.EnterDriveMasterPasswordGroupBoxTitle;

            while (this.passwordDialogService.ShowDialog(this.passwordDialogConfiguration, null))
            {
                if (this.safetyAuthorizer.Authorize(this.uiDriveContainer.Drive, this.passwordDialogService.Result?.Password ?? string.Empty))
                {
                    driveMasterPassword = this.passwordDialogService.Result.Password;

                    this.logger.Info("Drive access has been authorized");
                    return true;
                }

                this.passwordDialogConfiguration.MainMessageXPath = Resources.VerifyingDriveMasterPasswordMessage;

                this.logger.Warn("Drive access has not been authorized");
            }

            // Cancelling the dialog ends the loop with an empty password and a failed login.
            driveMasterPassword = string.Empty;

            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenBackupAndRestoreWebPage()
        {
            this.logger.Debug("Opening Backup and Restore in Find website.");
            this.processExecutor.Start(Resources.DownloadingLink);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnDriveConnectionStatusChanged(object sender, ConnectionChangedEventArgs args)
        {
            // Reading View creates the view if it does not exist yet; null arguments mark it
            // inactive.
            this.View.IsActive = args?.IsConnected == true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnFsoFirmwareUpdateAborted(IdentifiableEventArgs e)
        {
            this.ConsumeFireForFsoFirmwareUpdateEvents(e, FirmwareLoaderTrigger.FirmwareUploadAborted);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnFsoFirmwareUpdateFinished(IdentifiableEventArgs<FsoUpdateFinishedResult> e)
        {
            // Results without a payload or for another instance are ignored before any trigger
            // fires.
            if (e?.Payload == null || e.Identifier != this.identifier)
            {
                return;
            }

            // The trigger fires first, moving to Summary and reattaching drive handlers. Only then
            // is the summary configured from the uploaded firmware data, or, when Succeeded is not
            // true, a close request for the drive is published.
            this.ConsumeFireForFsoFirmwareUpdateEvents(e, FirmwareLoaderTrigger.FirmwareUploadFinished);

            if (e.Payload.Succeeded == true)
            {
                this.FsoFirmwareUploadSummaryViewModel.Configure(e.Payload.FsoFirmwareDTO);
            }
            else
            {
                this.Close(this.uiDriveContainer.Drive);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnReadingInfoFinished(IdentifiableEventArgs<FsoModuleAndPackageData> e)
        {
            if (e == null || e.Identifier != this.identifier)
            {
                return;
            }

            // The update information view model gets the read module and package data before the
            // transition, so it is ready when PackageSelection is shown.
            this.FsoUpdateInformationViewModel.Initialize(this.identifier, this.uiDriveContainer, e.Payload);
            this.stateMachine.Fire(FirmwareLoaderTrigger.DataReadingFinished);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnStartUpdateProcess(IdentifiableEventArgs<FsoFirmwareToBeUploadedDTO> e)
        {
            // Ignores events for other instances and blank package paths. A non-matching event is
            // discarded by the identifier test before its payload is read.
            if (e?.Identifier != this.identifier || string.IsNullOrWhiteSpace(e.Payload.FsoFirmwarePackagePath))
            {
                return;
            }

            // A declined disclaimer leaves the machine in PackageSelection, so the user can select
            // again.
            if (this.LoadDisclaimer() == false)
            {
                this.logger.Info("Firmware update process aborted by the user");
                return;
            }

            this.logger.Info($"Start of the FSO firmware update process");
            // Firing first enters BackupUploadAndRestore, which detaches the drive handlers. The
            // reader then gets the package path before the uploading view model starts with the
            // same context and payload.
            this.ConsumeFireForFsoFirmwareUpdateEvents(e,
                FirmwareLoaderTrigger.LoadingPackageAccepted);
            this.fsoFirmwarePackageReader.Initialize(e.Payload.FsoFirmwarePackagePath);

            this.UploadingProcessViewModel.Initialize(this.identifier, this.uiDriveContainer, this.fsoWorkHandlerContext, e.Payload);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenReleaseNotes()
        {
            this.logger.Debug($"Opening: Documentation: Release notes.");
            // Uses a relative path handed straight to the process executor, unlike the manual,
            // whose path is built from the executable's directory.
            this.processExecutor.Start(@"FSO\Firmware\Release notes.pdf");
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool LoadDisclaimer()
        {
            // Nine paragraphs shown in order. The third carries a translated release-notes
            // hyperlink, and the last carries the download link text with no trailing line break.
            var paragraphs = new List<Paragraph>
            {
                this.CreateSinglDisclaimerParagraph(Resources.UpdateWarningPartOne),
                this.CreateSinglDisclaimerParagraph(Resources.FirmwarePackageInfo),
                this.CreateSinglDisclaimerParagraph(Resources.ReleaseNotesMessageMedicalDevice, true, this.localizationProvider.GetTranslation(Resources.OpenReleaseNotesDocumentButton), new DelegateCommand(this.OpenReleaseNotes)),
                this.CreateSinglDisclaimerParagraph(Resources.FirmwarePackageManagerMessage),
                this.CreateSinglDisclaimerParagraph(Resources.AfterFirmwareUpdateMessage),
                this.CreateSinglDisclaimerParagraph(Resources.EnsurePackageAndModulesMatchMessage),
                this.CreateSinglDisclaimerParagraph(Resources.RestoreModulesMessage),
                this.CreateSinglDisclaimerParagraph(Resources.ICSPMessage),
                this.CreateSinglDisclaimerParagraph(Resources.IRMonitoringData, false, Resources.DownloadingLink, new DelegateCommand(this.OpenBackupAndRestoreWebPage))
            };

            var disclaimerDialogConfiguration = new DisclaimerDialogConfiguration(
                Resources.UpdateWarningPartOne, Resources.UpdateWarningPartTwo,
                Resources.OperatorName,
                Resources.ICSPMessage,
                true,
                null,
                paragraphs);

            // The loader continues only when this returns true; any other result aborts the update
            // in OnStartUpdateProcess.
            return this.disclaimerDialogService.ShowDialog(disclaimerDialogConfiguration, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AttachEventHandlers()
        {
            // After Dispose has cleared the container, attaching does nothing.
            if (this.uiDriveContainer == null)
            {
                return;
            }

            // Removing first keeps subscriptions single when attach runs more than once, as it
            // does after AttachToDrive and on each exit from BackupUploadAndRestore.
            this.DetachEventHandlers();

            this.uiDriveContainer.Subscribe(this.OnDriveConnectionStatusChanged);
            this.uiDriveContainer.Subscribe(this.DriveUserAuthenticationStateChangedHandler);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DetachEventHandlers()
        {
            // A null container means nothing was attached or it was already disposed, so there is
            // nothing to remove.
            if (this.uiDriveContainer == null)
            {
                return;
            }

            this.uiDriveContainer.Unsubscribe(this.OnDriveConnectionStatusChanged);
            this.uiDriveContainer.Unsubscribe(this.DriveUserAuthenticationStateChangedHandler);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SubscribeToEventAggregator()
        {
            // Each of these four handlers filters on this instance's identifier, so one shared
            // aggregator can serve several loaders.
            this.eventAggregator.GetEvent<FsoReadingInfoFinishedEvent>().Subscribe(this.OnReadingInfoFinished);
            this.eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Subscribe(this.OnFsoFirmwareUpdateAborted);
            this.eventAggregator.GetEvent<FsoFirmwareUploadFinishedEvent>().Subscribe(this.OnFsoFirmwareUpdateFinished);
            this.eventAggregator.GetEvent<FsoFirmwareUpdateAccepted>().Subscribe(this.OnStartUpdateProcess);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UnsubscribeFromEventAggregator()
        {
            // Removes the same four subscriptions made in SubscribeToEventAggregator; the order
            // does not matter.
            this.eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Unsubscribe(this.OnFsoFirmwareUpdateAborted);
            this.eventAggregator.GetEvent<FsoFirmwareUpdateAccepted>().Unsubscribe(this.OnStartUpdateProcess);
            this.eventAggregator.GetEvent<FsoReadingInfoFinishedEvent>().Unsubscribe(this.OnReadingInfoFinished);
            this.eventAggregator.GetEvent<FsoFirmwareUploadFinishedEvent>().Unsubscribe(this.OnFsoFirmwareUpdateFinished);
        }
    }
}
