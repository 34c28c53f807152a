/*
 * Runs the FSO firmware update screen for one attached drive through four steps: data reading,
 * package selection, backup/upload/restore, and summary. Child view models do the work of each
 * step and report back through aggregator events tagged with this instance's Guid. The handlers
 * ignore events carrying other tags and fire Stateless triggers, and every transition is copied
 * into the bindable State. Callers run AttachToDrive, then InitializeAndLogin, which authorizes
 * the user and starts reading. Loss of drive authentication, a failed read or a failed upload
 * publishes a close request. Dispose tears down the children, the subscriptions, the shared
 * context and the drive container.
 */
namespace FirmwareManager.FSO
{
    using System;
    using System.Collections.Generic;
    using System.IO.Abstractions;
    using System.Windows;
    using Common;
    using Core.Lib;
    using Core.Lib.Events;
    using Core.Lib.Interface;
    using Core.Lib.OperatingSystem;
    using Core.Lib.ViewModel;
    using Core.Safety;
    using Core.UserControls;
    using Core.UserControls.DisclaimerDialogServices;
    using Core.UserControls.PasswordDialogServices;
    using FirmwareLoader;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using PdfControlLibrary;
    using Stateless;
    using Application = System.Windows.Forms.Application;

    internal class FsoFirmwareLoaderViewModel : BaseViewModel, IDriveViewModel
    {
        private const string dravevioContactCentersAddress = "https://vendor.example/contact-centers";
        private const string loginTextXPath = "Core/Modules/UserCredentials/View/LogonButtonText";
        /// <summary>
        /// Localization keys for the password dialog's main message. LogIntoFso shows the first
        /// after the default password is refused and switches to the second after a password typed
        /// by the user is refused.
        /// </summary>
        private const string loginWithDefaultPasswordFailedXPath = "FirmwareManager/FSO/PasswordDialog/LoginWithDefaultPasswordFailed";
        private const string loginWithUserPasswordFailedXPath = "FirmwareManager/FSO/PasswordDialog/LoginWithUserPasswordFailed";
        private const string quickGuideAddress = "https://library.example/Download.aspx?DocumentID=QUICKGUIDE&LanguageCode=en&DocumentPartId=&Action=Launch";
        private readonly IDisclaimerDialogService disclaimerDialogService;
        private readonly IEventAggregator eventAggregator;
        private readonly IFileSystem fileSystem;
        /// <summary>
        /// Built once in the constructor and reused for every dialog attempt. LogIntoFso rewrites
        /// its MainMessageXPath before the first attempt and after each failed one.
        /// </summary>
        private readonly PasswordDialogConfiguration fsoPasswordDialogConfiguration;
        private readonly ILocalizationProvider localizationProvider;
        private readonly ICustomLogger logger;
        private readonly IPasswordDialogService passwordDialogService;
        private readonly PdfLaunchManager pdfLaunchManager;
        private readonly IProcessExecutor processExecutor;
        private readonly ISafetyAuthorizer safetyAuthorizer;
        /// <summary>
        /// Given to every child view model and carried on the events they publish. Because those
        /// events are global to the aggregator, handlers compare this value and drop events that
        /// come from another loader instance.
        /// </summary>
        private Guid sharedViewModelIdentifer;
        /// <summary>
        /// Backing field for State, kept in step with the state machine by the OnTransitioned
        /// callback.
        /// </summary>
        private FirmwareLoaderState state;
        private StateMachine<FirmwareLoaderState, FirmwareLoaderTrigger> stateMachine;
        private IUiDriveContainer uiDriveContainer;
        private IView view;
        /// <summary>
        /// Passed to the reading child at login, then initialized with the package path once a
        /// package is accepted. Disposed and nulled in Dispose.
        /// </summary>
        private IFsoPackageReader fsoFirmwareReader;
        /// <summary>
        /// Shared with the reading and uploading children. InitializeAndLogin stores the authorized
        /// password in it.
        /// </summary>
        private IFsoWorkHandlerContext fsoWorkHandlerContext;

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
            IProcessExecutor processExecutor)
        {
            // The identifier must exist before any child is initialized, because each child
            // receives it and tags its published events with it.
            this.sharedViewModelIdentifer = Guid.NewGuid();

            this.logger = logger;
            this.eventAggregator = eventAggregator;
            this.uiDriveContainer = uiDriveContainer;
            this.fsoWorkHandlerContext = fsoWorkHandlerContext;
            this.FsoReadingInformationViewModel = fsoReadingInformationViewModel;
            this.FsoUpdateInformationViewModel = fsoUpdateInformationViewModel;
            this.UploadingProcessViewModel = uploadingProcessViewModel;
            this.FsoFirmwareUploadSummaryViewModel = fsoFirmwareUploadSummaryViewModel;
            this.fsoFirmwareReader = fsoFirmwareReader;
            this.localizationProvider = localizationProvider;
            this.safetyAuthorizer = safetyAuthorizer;
            this.disclaimerDialogService = disclaimerDialogService;
            this.passwordDialogService = passwordDialogService;
            this.fileSystem = fileSystem;
            this.pdfLaunchManager = pdfLaunchManager;
            this.processExecutor = processExecutor;

            // The state machine is built before the aggregator subscriptions so that every handler
            // that fires a trigger finds stateMachine already set.
            this.InitializeStateMachine();
            this.SubscribeToFsoFirmwareUploadingProcessRelatedEvents();

            fsoPasswordDialogConfiguration = this.CreateFsoPasswordDialogConfiguration();
        }

        /// <summary>
        /// True only while neither the upload child nor the reading child reports running work. The
        /// view reads it through the CanClose delegate set in CreateAndSetupView.
        /// </summary>
        public bool CanClose => !this.UploadingProcessViewModel.IsProcessRunning
                                && !this.FsoReadingInformationViewModel.IsProcessRunning;

        public IFsoFirmwareUploadSummaryViewModel FsoFirmwareUploadSummaryViewModel { get; private set; }

        public IFsoReadingInformationViewModel FsoReadingInformationViewModel { get; private set; }

        public IFsoUpdateInformationViewModel FsoUpdateInformationViewModel { get; private set; }

        /// <summary>
        /// Always an empty string; this view model produces no serialized state.
        /// </summary>
        public string SerializedState => string.Empty;

        public FirmwareLoaderState State
        {
            get => this.state;

            set
            {
                // Raises PropertyChanged only on an actual change of state.
                if (this.state == value)
                {
                    return;
                }

                this.state = value;
                this.NotifyPropertyChanged(nameof(this.State));
            }
        }

        public IFsoUploadingProcessViewModel UploadingProcessViewModel { get; private set; }

        public IView View
        {
            get
            {
                // Created on first access. This includes the first connection-change event, since
                // OnConnectionChanged sets IsActive through this property.
                if (this.view == null)
                {
                    this.CreateAndSetupView();
                }

                return this.view;
            }
        }

        /// <summary>Set for a drive reached over Bluetooth; this screen has no Bluetooth path of its own.</summary>
        public bool IsBluetoothDrive { get; set; }

        /// <summary>
        /// A Bluetooth drive is attached exactly like any other drive.
        /// </summary>
        public void AttachToBluetoothDrive(int channel, int node) => AttachToDrive(channel, node);

        public void AttachToDrive(int channel, int node)
        {
            // Drive events are subscribed right after attaching, so connection changes and loss of
            // authentication are handled from the start, login included.
            this.uiDriveContainer.AttachToDrive(channel, node);
            this.SubscribeToDriveEvents();
        }

        public bool InitializeAndLogin()
        {
            // Cleared first so that a canceled login leaves no password from an earlier call in
            // the shared context.
            fsoWorkHandlerContext.Password = string.Empty;

            // Authorization reads the container's drive, so this call has to follow AttachToDrive.
            if (!this.LogIntoFso(out string password))
            {
                this.logger.Info("FSO authorization canceled.");
                // Undoes the drive subscription made by AttachToDrive, because the screen goes no
                // further.
                this.UnsubscribeDriveEvents();

                return false;
            }

            this.logger.Info("FSO authorization succeeded.");
            fsoWorkHandlerContext.Password = password;

            // Starts the reading step. Its outcome comes back as FsoReadingInfoFinishedEvent,
            // which OnFsoReadingInfoFinishedEvent handles.
            this.FsoReadingInformationViewModel.Initialize(this.sharedViewModelIdentifer, this.uiDriveContainer, this.fsoFirmwareReader, this.fsoWorkHandlerContext);

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            // Each member is null-checked and nulled after disposal, so a repeated Dispose skips
            // whatever is already gone.
            if (this.fsoFirmwareReader != null)
            {
                this.fsoFirmwareReader.Dispose();
                this.fsoFirmwareReader = null;
            }

            if (this.FsoFirmwareUploadSummaryViewModel != null)
            {
                this.FsoFirmwareUploadSummaryViewModel.Dispose();
                this.FsoFirmwareUploadSummaryViewModel = null;
            }

            if (this.FsoReadingInformationViewModel != null)
            {
                this.FsoReadingInformationViewModel.Dispose();
                this.FsoReadingInformationViewModel = null;
            }

            if (this.FsoUpdateInformationViewModel != null)
            {
                this.FsoUpdateInformationViewModel.Dispose();
                this.FsoUpdateInformationViewModel = null;
            }

            if (this.UploadingProcessViewModel != null)
            {
                this.UploadingProcessViewModel.Dispose();
                this.UploadingProcessViewModel = null;
            }

            // Removes the aggregator handlers so this instance stops reacting to child events once
            // disposed.
            this.UnsubscribeFsoFirmwareUploadingProcessRelatedEvents();
            // Drive events must be removed before the container is disposed and nulled below,
            // because UnsubscribeDriveEvents returns early once uiDriveContainer is null.
            this.UnsubscribeDriveEvents();

            if (this.fsoWorkHandlerContext != null)
            {
                this.fsoWorkHandlerContext.Dispose();
                this.fsoWorkHandlerContext = null;
            }

            if (this.uiDriveContainer != null)
            {
                this.uiDriveContainer.Dispose();
                this.uiDriveContainer = null;
            }
        }

        protected void DriveUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Only a loss of authentication closes the loader. A null argument or a
            // still-authenticated user is ignored.
            if (!e.IsUserAuthenticated)
            {
                this.CloseFsoFirmwareLoader(e.Drive);
            }
        }

        private void CloseFsoFirmwareLoader(IBaseDrive drive)
        {
            // The loader never closes itself. It publishes a close request carrying its own type
            // and the drive, for whichever subscriber handles DriveViewModelCloseRequestedEvent.
            this.eventAggregator.GetEvent<Core.Lib.ViewModel.Events.DriveViewModelCloseRequestedEvent>().Publish(new Core.Lib.ViewModel.Events.DriveViewModelCloseRequestedEventArgs(this.GetType(), drive));
        }

        private void CreateAndSetupView()
        {
            // IsActive starts from the drive's current connection and is false when the container,
            // the drive or the connection flag is missing. CanClose is a delegate so the view gets
            // the live value each time it asks.
            this.view = new FsoFirmwareLoaderView
                            {
                                DataContext = this,
                                IsActive = this.uiDriveContainer?.Drive?.IsConnected ?? false,
                                CanClose = () => this.CanClose
                            };

            // Clears the DataContext before disposing so the view drops its bindings to this view
            // model. The delegate always returns null.
            this.view.Dispose = () =>
                {
                    this.view.DataContext = null;
                    this.Dispose();

                    return null;
                };
        }

        private PasswordDialogConfiguration CreateFsoPasswordDialogConfiguration()
        {
            // The input limits come from the safety authorizer's FSO password length bounds, and
            // the hyperlink command opens the FSO manual.
            return new PasswordDialogConfiguration(
                loginTextXPath,
                loginWithDefaultPasswordFailedXPath,
                "FirmwareManager/FSO/PasswordDialog/MainMessageHyperlinkText",
                "FirmwareManager/FSO/PasswordDialog/AdditionalMessage",
                "FirmwareManager/FSO/PasswordDialog/Note",
                "Core/Modules/UserCredentials/View/PasswordTextBlock",
                loginTextXPath,
                "Core/Modules/UserCredentials/View/CancelButtonText",
                "FirmwareManager/FSO/PasswordDialog/InvalidInput",
                new InputRestrictions(InputType.Anything, this.safetyAuthorizer.MaxFsoPasswordLength, this.safetyAuthorizer.MinFsoPasswordLength),
                new DelegateCommand(this.OnFsoPasswordDialogHyperlinkClicked));
        }

        private Paragraph CreateParagraph(string xPath, bool addLineBreak = true, string hyperlinkText = null, DelegateCommand hyperlinkCommand = null)
        {
            // Only xPath is translated. hyperlinkText is used as given, so callers either
            // translate it themselves or pass literal text.
            return new Paragraph
                       {
                           PlainText = this.localizationProvider.GetTranslation(xPath),
                           AddLineBreak = addLineBreak,
                           HyperlinkText = hyperlinkText,
                           HyperlinkCommand = hyperlinkCommand,
                       };
        }

        private string GetFso12ManualFilePath()
        {
            string programFolderPath;

            // If the executable directory cannot be determined, the error is logged and an empty
            // path is returned instead of throwing.
            try
            {
                programFolderPath = this.fileSystem.Path.GetDirectoryName(Application.ExecutablePath);
            }
            catch (Exception ex)
            {
                this.logger.Error(ex.Message);

                return string.Empty;
            }

            // The manual is expected under manuals/FSO in the program folder, with a fixed file
            // name.
            var manualFilePath = this.fileSystem.Path.Combine(
                programFolderPath,
                "manuals",
                "FSO",
                "EN_FSO_12_UM_E_A5.pdf");

            this.logger.Debug($"FSO manual path: {manualFilePath}");

            return manualFilePath;
        }

        private void HandleInnerEventWithFiringTheTrigger(IdentifiableEventArgs args, FirmwareLoaderTrigger trigger)
        {
            // Drops null events and events tagged by another loader instance. The current state
            // and the trigger are logged before firing.
            if (args == null || args.Identifier != this.sharedViewModelIdentifer)
            {
                return;
            }

            this.logger.Debug($"Current state: {Enum.GetName(typeof(FirmwareLoaderState), this.stateMachine.State)}");
            this.logger.Debug($"Triggered {Enum.GetName(typeof(FirmwareLoaderTrigger), trigger)} ");
            // A trigger that is not permitted in the current state does nothing, because of the
            // handler registered in InitializeStateMachine.
            this.stateMachine.Fire(trigger);
        }

        private void InitializeStateMachine()
        {
            // The machine starts in ReadingData. DataReadingFinished leads to PackageSelection,
            // and LoadingPackageAccepted leads to BackupUploadAndRestore. From there,
            // FirmwareUploadAborted returns to PackageSelection and FirmwareUploadFinished ends in
            // Summary.
            this.stateMachine = new StateMachine<FirmwareLoaderState, FirmwareLoaderTrigger>(FirmwareLoaderState.ReadingData);
            // The empty handler turns a trigger that is not permitted into a silent no-op; without
            // it, Stateless throws InvalidOperationException.
            this.stateMachine.OnUnhandledTrigger((state, trigger) => { });
            // Copies each destination into the bindable State. The next line sets the initial
            // state, for which no transition is raised.
            this.stateMachine.OnTransitioned(transition => { this.State = transition.Destination; });
            this.State = this.stateMachine.State;

            this.stateMachine.Configure(FirmwareLoaderState.ReadingData)
                .Permit(FirmwareLoaderTrigger.DataReadingFinished, FirmwareLoaderState.PackageSelection);

            this.stateMachine.Configure(FirmwareLoaderState.PackageSelection)
                .Permit(FirmwareLoaderTrigger.LoadingPackageAccepted, FirmwareLoaderState.BackupUploadAndRestore);

            // During backup, upload and restore the drive handlers are removed, so connection
            // changes and loss of authentication neither toggle the view nor close the loader.
            // Leaving the state, by abort or by finish, subscribes them again.
            this.stateMachine.Configure(FirmwareLoaderState.BackupUploadAndRestore)
                .OnEntry(this.UnsubscribeDriveEvents)
                .Permit(FirmwareLoaderTrigger.FirmwareUploadAborted, FirmwareLoaderState.PackageSelection)
                .Permit(FirmwareLoaderTrigger.FirmwareUploadFinished, FirmwareLoaderState.Summary)
                .OnExit(this.SubscribeToDriveEvents);
        }

        private bool LogIntoFso(out string password)
        {
            // First tries the drive's default password without asking the user.
            if (this.safetyAuthorizer.Authorize(this.uiDriveContainer.Drive))
            {
                password = this.safetyAuthorizer.DefaultPassword;
                this.logger.Info("FSO authorized with the default password.");

                return true;
            }

            // The dialog opens with the message for a refused default password.
            this.fsoPasswordDialogConfiguration.MainMessageXPath = loginWithDefaultPasswordFailedXPath;

            // Each round shows the dialog. Cancel ends the loop with false and an empty password,
            // while a wrong password changes the message and shows the dialog again. Example: the
            // default is refused, the user enters a wrong password (the message switches), then a
            // right one, and the method returns true with that password.
            while (this.passwordDialogService.ShowDialog(this.fsoPasswordDialogConfiguration))
            {
                if (this.safetyAuthorizer.Authorize(
                        this.uiDriveContainer.Drive,
                        this.passwordDialogService.Result?.Password ?? string.Empty))
                {
                    password = this.passwordDialogService.Result.Password;
                    this.logger.Info("FSO authorized successfully.");

                    return true;
                }

                this.fsoPasswordDialogConfiguration.MainMessageXPath = loginWithUserPasswordFailedXPath;
                this.logger.Warn("The passed password for FSO module was incorrect.");
            }

            password = string.Empty;

            return false;
        }

        private void OnDravevioContactCentersHyperlinkClicked()
        {
            this.logger.Debug("DRAVEVIO contact centers hyperlink has been clicked.");
            this.processExecutor.Start(dravevioContactCentersAddress);
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // A null argument counts as disconnected.
            this.View.IsActive = e?.IsConnected ?? false;
        }

        private void OnFirmwareUploadAborted(IdentifiableEventArgs args)
        {
            this.HandleInnerEventWithFiringTheTrigger(args, FirmwareLoaderTrigger.FirmwareUploadAborted);
        }

        private void OnFirmwareUploadFinished(IdentifiableEventArgs<FsoUpdateFinishedResult> args)
        {
            // A payload is required. The identifier is checked again inside
            // HandleInnerEventWithFiringTheTrigger.
            if (args?.Payload == null || args.Identifier != this.sharedViewModelIdentifer)
            {
                return;
            }

            // The state moves to Summary whether or not the upload succeeded. On failure the
            // loader is then closed instead of configuring the summary.
            this.HandleInnerEventWithFiringTheTrigger(args, FirmwareLoaderTrigger.FirmwareUploadFinished);

            if (args.Payload.Succeeded)
            {
                this.FsoFirmwareUploadSummaryViewModel.Configure(args.Payload.FsoFirmwareDTO);
            }
            else
            {
                this.CloseFsoFirmwareLoader(this.uiDriveContainer.Drive);
            }
        }

        private void OnFsoPasswordDialogHyperlinkClicked()
        {
            this.logger.Debug("FSO password reset information hyperlink has been clicked.");
            // Opens the FSO manual at a fixed page. The path is empty if the program folder could
            // not be determined.
            this.pdfLaunchManager.OpenFileInAcrobatReaderAtPage(this.GetFso12ManualFilePath(), 332);
        }

        private void OnFsoReadingInfoFinishedEvent(IdentifiableEventArgs<FsoModuleAndPackageData> args)
        {
            if (args == null || args.Identifier != this.sharedViewModelIdentifer)
            {
                return;
            }

            // The reading child publishes Empty on failure, so the loader closes and the state
            // stays at ReadingData.
            if (args.Payload == FsoModuleAndPackageData.Empty)
            {
                this.CloseFsoFirmwareLoader(this.uiDriveContainer.Drive);

                return;
            }

            // The update-information child receives the read data before the state switches to
            // PackageSelection. The identifier was already checked above, so the trigger is fired
            // directly.
            this.FsoUpdateInformationViewModel.Initialize(this.sharedViewModelIdentifer, this.uiDriveContainer, args.Payload);
            this.stateMachine.Fire(FirmwareLoaderTrigger.DataReadingFinished);
        }

        private void OnLoadingPackageAccepted(IdentifiableEventArgs<FsoFirmwareToBeUploadedDTO> args)
        {
            if (args == null
                || args.Identifier != this.sharedViewModelIdentifer
                || string.IsNullOrWhiteSpace(args.Payload.FsoFirmwarePackagePath))
            {
                return;
            }

            // Declining the terms leaves the state at PackageSelection, so the user can accept
            // again later.
            if (!this.ShowTermsAndConditionsDialog())
            {
                this.logger.Info("Terms and conditions were rejected by the user.");

                return;
            }

            this.logger.Info("Terms and conditions were accepted by the user.");

            // The trigger is fired first so that the OnEntry action has already removed the drive
            // handlers before the package reader and the uploading child start work.
            this.HandleInnerEventWithFiringTheTrigger(args, FirmwareLoaderTrigger.LoadingPackageAccepted);
            this.fsoFirmwareReader.Initialize(args.Payload.FsoFirmwarePackagePath);
            this.UploadingProcessViewModel.Initialize(this.sharedViewModelIdentifer, this.uiDriveContainer, this.fsoWorkHandlerContext, args.Payload);
        }

        private void OnSeeQuickGuideHyperlinkClicked()
        {
            this.logger.Debug("Quick guide hyperlink has been clicked.");
            this.processExecutor.Start(quickGuideAddress);
        }

        private bool ShowTermsAndConditionsDialog()
        {
            // Paragraphs are shown in list order. The guide paragraph carries a translated link
            // that opens the quick guide. The contact paragraph shows the contact address constant
            // as its link text and adds no trailing line break.
            var content = new List<Paragraph>
                              {
                                  this.CreateParagraph($"FirmwareManager/FSO/TermsAndConditions/Content/YouAreAboutToStartUpdate"),
                                  this.CreateParagraph($"FirmwareManager/FSO/TermsAndConditions/Content/StopTheDrive"),
                                  this.CreateParagraph(
                                      $"FirmwareManager/FSO/TermsAndConditions/Content/UpdateToRevisionH",
                                      hyperlinkText: this.localizationProvider.GetTranslation($"FirmwareManager/FSO/TermsAndConditions/Content/SeeGuide"),
                                      hyperlinkCommand: new DelegateCommand(this.OnSeeQuickGuideHyperlinkClicked)),
                                  this.CreateParagraph($"FirmwareManager/FSO/TermsAndConditions/Content/VerifyConfiguration"),
                                  this.CreateParagraph($"FirmwareManager/FSO/TermsAndConditions/Content/BackupCreation"),
                                  this.CreateParagraph($"FirmwareManager/FSO/TermsAndConditions/Content/CarryOutValidation"),
                                  this.CreateParagraph($"FirmwareManager/FSO/TermsAndConditions/Content/UpdateTechnicalFileAndMarkModule"),
                                  this.CreateParagraph($"FirmwareManager/FSO/TermsAndConditions/Content/SeeManuals"),
                                  this.CreateParagraph(
                                      $"FirmwareManager/FSO/TermsAndConditions/Content/ContactDravevio",
                                      false,
                                      dravevioContactCentersAddress,
                                      new DelegateCommand(this.OnDravevioContactCentersHyperlinkClicked)),
                              };

            var configuration = new DisclaimerDialogConfiguration(
                $"FirmwareManager/FSO/TermsAndConditions/Caption",
                $"FirmwareManager/FSO/TermsAndConditions/Confirmation",
                $"FirmwareManager/FSO/TermsAndConditions/AcceptButton",
                $"FirmwareManager/FSO/TermsAndConditions/DeclineButton",
                true,
                null,
                content);

            // True means the terms were accepted, which lets OnLoadingPackageAccepted go on to the
            // upload.
            return this.disclaimerDialogService.ShowDialog(configuration);
        }

        private void SubscribeToDriveEvents()
        {
            if (this.uiDriveContainer == null)
            {
                return;
            }

            // Existing registrations of these handlers are removed first, since this method runs
            // both from AttachToDrive and on leaving BackupUploadAndRestore.
            this.UnsubscribeDriveEvents();

            this.uiDriveContainer.Subscribe(this.OnConnectionChanged);
            this.uiDriveContainer.Subscribe(this.DriveUserAuthenticationStateChangedHandler);
        }

        private void SubscribeToFsoFirmwareUploadingProcessRelatedEvents()
        {
            // Subscribed once in the constructor and kept until Dispose. Each handler filters by
            // the shared identifier.
            this.eventAggregator.GetEvent<FsoFirmwareUpdateAccepted>().Subscribe(this.OnLoadingPackageAccepted);
            this.eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Subscribe(this.OnFirmwareUploadAborted);
            this.eventAggregator.GetEvent<FsoFirmwareUploadFinishedEvent>().Subscribe(this.OnFirmwareUploadFinished);
            this.eventAggregator.GetEvent<FsoReadingInfoFinishedEvent>().Subscribe(this.OnFsoReadingInfoFinishedEvent);
        }

        private void UnsubscribeDriveEvents()
        {
            // Does nothing once the container has been disposed.
            if (this.uiDriveContainer == null)
            {
                return;
            }

            this.uiDriveContainer.Unsubscribe(this.OnConnectionChanged);
            this.uiDriveContainer.Unsubscribe(this.DriveUserAuthenticationStateChangedHandler);
        }

        private void UnsubscribeFsoFirmwareUploadingProcessRelatedEvents()
        {
            this.eventAggregator.GetEvent<FsoFirmwareUpdateAccepted>().Unsubscribe(this.OnLoadingPackageAccepted);
            this.eventAggregator.GetEvent<FirmwareUploadAbortedEvent>().Unsubscribe(this.OnFirmwareUploadAborted);
            this.eventAggregator.GetEvent<FsoFirmwareUploadFinishedEvent>().Unsubscribe(this.OnFirmwareUploadFinished);
            this.eventAggregator.GetEvent<FsoReadingInfoFinishedEvent>().Unsubscribe(this.OnFsoReadingInfoFinishedEvent);
        }
    }
}
