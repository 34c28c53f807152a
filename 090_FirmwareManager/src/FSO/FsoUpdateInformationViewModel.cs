/*
 * Drives the FSO update information screen: it holds info view models for the drive's module and
 * the update package plus a compatibility panel, and switches their visibility and texts as
 * state-change events arrive. The constructor subscribes to FsoUpdateInformationStateChangedEvent
 * and language changes. Initialize then supplies the shared identifier the event handler filters
 * on and the drive container it reads the drive from. Each matching event configures the package
 * panel, picks a handler by state and trigger while the drive is connected, and finally refreshes
 * the module panel. An invalid package shows an error dialog whose closing publishes a close
 * request for the loader.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows;

namespace FirmwareManager.FSO
{
    public class FsoUpdateInformationViewModel : BaseViewModel, IFsoUpdateInformationViewModel
    {
        private const string currentVersionTextXPath = "FirmwareManager/FSO/CurrentVersion";
        private const string errorCaptionXPath = "FirmwareManager/Views/UserControls/DialogCaptionOnFail";
        private const string firmwareInFsoXPath = "FirmwareManager/FSO/FirmwareInFso";
        private const string fsoFirmwareUpdateDescriptionXPath = "FirmwareManager/FSO/FsoFirmwareCriticalUpdateText";
        private const string fsoFirmwareUpdateIsUpToDateXPath = "FirmwareManager/FSO/FsoFirmwareUpdateIsUpToDate";
        private const string fsoFirmwareUpdateTitleXPath = "FirmwareManager/FSO/FsoFirmwareUpdateHeader";
        private const string fsoUnstableCriticalUpdateTextXPath = "FirmwareManager/FSO/FsoUnstableCriticalUpdateText";
        private const string loadFirmwareHeaderXPath = "FirmwareManager/FSO/LoadFirmwareHeader";
        private const string packageLoadingFailuredMessageXPath = "FirmwareManager/FSO/UpdatePackageLoadingFailure";

        private readonly IEventAggregator eventAggregator;
        private readonly ICustomLogger logger;
        private readonly IMessageWindowService messageWindowService;

        private string fsoFirmwareUpdateDescription;
        private string fsoFirmwareUpdateTitle;
        private IFsoUpdateModel fsoUpdateModel;
        private ILocalizationProvider localizationProvider;
        /// <summary>
        /// Starts as the critical update text; the Handle methods swap the key and
        /// SetLocalizedTexts reads it, so the chosen message is retranslated on language changes.
        /// </summary>
        private string mainMessageXPath = "FirmwareManager/FSO/FsoFirmwareCriticalUpdateText";
        /// <summary>
        /// Events whose identifier differs from this value are ignored; it stays Guid.Empty until
        /// Initialize runs.
        /// </summary>
        private Guid sharedViewModelIdentifer;
        private IUiDriveContainer uiDriveContainer;

        public FsoUpdateInformationViewModel(IEventAggregator eventAggregator, ILocalizationProvider localizationProvider, IFsoUpdateModel fsoUpdateModel, IFsoFirmwareInfoViewModel fsoUpdatePackageMetadata, IFsoFirmwareInfoViewModel driveMetadataViewModel, IMessageWindowService messageWindowService, IFsoCompatibilityInfoViewModel compatibilityInfoViewModel, ICustomLogger logger)
        {
            this.eventAggregator = eventAggregator;
            this.logger = logger;
            this.messageWindowService = messageWindowService;
            this.localizationProvider = localizationProvider;
            this.fsoUpdateModel = fsoUpdateModel;

            CompatibilityInfoViewModel = compatibilityInfoViewModel;
            FsoUpdatePackageMetadata = fsoUpdatePackageMetadata;
            DriveFsoMetadataViewModel = driveMetadataViewModel;

            eventAggregator?.GetEvent<FsoUpdateInformationStateChangedEvent>().Subscribe(OnFsoUpdatePackageModelStateChangedEvent);

            InitializeLocalizationProvider();
        }

        public IFsoCompatibilityInfoViewModel CompatibilityInfoViewModel { get; private set; }

        public IFsoFirmwareInfoViewModel DriveFsoMetadataViewModel { get; private set; }

        public string FsoFirmwareUpdateDescription
        {
            // Null is reported as an empty string so bindings never receive null.
            get => fsoFirmwareUpdateDescription ?? string.Empty;
            set
            {
                // Notifies only on a real change, so reapplying the same translation raises no
                // event.
                if (value != fsoFirmwareUpdateDescription)
                {
                    fsoFirmwareUpdateDescription = value;

                    NotifyPropertyChanged(nameof(FsoFirmwareUpdateDescription));
                }
            }
        }

        public string FsoFirmwareUpdateTitle
        {
            get => fsoFirmwareUpdateTitle ?? string.Empty;
            set
            {
                if (value != fsoFirmwareUpdateTitle)
                {
                    fsoFirmwareUpdateTitle = value;

                    NotifyPropertyChanged(nameof(FsoFirmwareUpdateTitle));
                }
            }
        }

        public IFsoFirmwareInfoViewModel FsoUpdatePackageMetadata { get; private set; }

        /// <summary>
        /// The identifier is stored before the null check, so a null container still updates it but
        /// leaves the model and compatibility panel uninitialized.
        /// </summary>
        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, FsoModuleAndPackageData data)
        {
            logger.Info("Initialization has started.");
            this.sharedViewModelIdentifer = sharedViewModelIdentifer;

            if (driveContainer == null)
            {
                return;
            }

            uiDriveContainer = driveContainer;
            // Unsubscribing first keeps repeated Initialize calls from registering the handler
            // twice.
            uiDriveContainer.Unsubscribe(OnConnectionChange);
            uiDriveContainer.Subscribe(OnConnectionChange);

            // The model and the compatibility panel receive the same identifier and container as
            // this view model.
            fsoUpdateModel.Initialize(sharedViewModelIdentifer, driveContainer, data);
            CompatibilityInfoViewModel.Initialize(sharedViewModelIdentifer, driveContainer);
            logger.Info("Initialized successfully.");
        }

        /// <summary>
        /// Runs regardless of the disposing flag; each child is disposed and nulled behind a null
        /// check, and every handler added elsewhere is removed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (FsoUpdatePackageMetadata != null)
            {
                FsoUpdatePackageMetadata.Dispose();
                FsoUpdatePackageMetadata = null;
            }

            if (DriveFsoMetadataViewModel != null)
            {
                DriveFsoMetadataViewModel.Dispose();
                DriveFsoMetadataViewModel = null;
            }

            if (CompatibilityInfoViewModel != null)
            {
                CompatibilityInfoViewModel.Dispose();
                CompatibilityInfoViewModel = null;
            }

            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging -= OnLanguageChanged;
                localizationProvider = null;
            }

            if (fsoUpdateModel != null)
            {
                fsoUpdateModel.Dispose();
                fsoUpdateModel = null;
            }

            if (messageWindowService != null)
            {
                // Covers the case where the error dialog is still open when this view model goes
                // away.
                messageWindowService.Closed -= OnFsoPackageIsInvalidClosed;
            }

            if (uiDriveContainer != null)
            {
                uiDriveContainer.Unsubscribe(OnConnectionChange);
                uiDriveContainer = null;
            }

            eventAggregator.GetEvent<FsoUpdateInformationStateChangedEvent>().Unsubscribe(OnFsoUpdatePackageModelStateChangedEvent);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Defaults to Current; a null drive version is shown as an empty string.
        /// </summary>
        private void ConfigureFsoModuleInfo(FsoFirmwareState state = FsoFirmwareState.Current)
        {
            DriveFsoMetadataViewModel.Configure(state,
                                                FsoModuleTypeExtensions.GetName(fsoUpdateModel.FsoModuleAndPackageData.DriveFsoModuleType),
                                                $"{fsoUpdateModel.FsoModuleAndPackageData.DriveFsoVersion?.ToString() ?? string.Empty}",
                                                firmwareInFsoXPath,
                                                currentVersionTextXPath);
        }

        /// <summary>
        /// A null package version means no check result yet, so nothing changes. A failed check
        /// hides the panels and shows the error dialog; a successful one shows ReadyToUpdate with
        /// the version from the result's ToString.
        /// </summary>
        private void ConfigureFsoUpdatePackageMetadata()
        {
            if (fsoUpdateModel.FsoModuleAndPackageData.PackageVersion == null)
            {
                return;
            }

            if (!fsoUpdateModel.FsoModuleAndPackageData.PackageVersion.Success)
            {
                HandlePackageInvalid();
                return;
            }

            FsoUpdatePackageMetadata.Configure(FsoFirmwareState.ReadyToUpdate,
                                               FsoModuleTypeExtensions.GetName(fsoUpdateModel.FsoModuleAndPackageData.DriveFsoModuleType),
                                               fsoUpdateModel.FsoModuleAndPackageData.PackageVersion.ToString(),
                                               "/FirmwareManager/FSO/FirmwareToUpdate",
                                               "/FirmwareManager/FSO/FsoUpdatePackageDetails");

            logger.Debug("Configured successfully.");
        }

        /// <summary>
        /// Both panels are hidden before the dialog, so nothing about the rejected package remains
        /// visible behind it.
        /// </summary>
        private void HandlePackageInvalid()
        {
            FsoUpdatePackageMetadata.IsVisible = false;
            CompatibilityInfoViewModel.IsVisible = false;

            ShowFsoPackageIsInvalidErrorMessage();
        }

        /// <summary>
        /// Unlike the ready states, the main message key is left as it was, and no button key is
        /// passed to the compatibility panel.
        /// </summary>
        private void HandlePackageNotCompatible()
        {
            FsoUpdatePackageMetadata.IsVisible = true;
            CompatibilityInfoViewModel.IsVisible = true;
            CompatibilityInfoViewModel.Configure(FirmwareLoader.Models.StartUploadingIcon.RightInvalidArrow, "/FirmwareManager/FSO/FsoFirmwareNotCompatible", loadFirmwareHeaderXPath);
        }

        /// <summary>
        /// Identical to HandleReadyToFixUnstableFso except for the main message key.
        /// </summary>
        private void HandlePackageReadyToBeUploaded()
        {
            FsoUpdatePackageMetadata.IsVisible = true;
            CompatibilityInfoViewModel.IsVisible = true;
            mainMessageXPath = fsoFirmwareUpdateDescriptionXPath;
            SetLocalizedTexts();
            CompatibilityInfoViewModel.Configure(FirmwareLoader.Models.StartUploadingIcon.RightArrow, "/FirmwareManager/FSO/ReadyToUploadMessage", "/FirmwareManager/Views/UserControls/NextButton", loadFirmwareHeaderXPath);
        }

        private void HandleReadyToFixUnstableFso()
        {
            FsoUpdatePackageMetadata.IsVisible = true;
            CompatibilityInfoViewModel.IsVisible = true;
            mainMessageXPath = fsoUnstableCriticalUpdateTextXPath;
            SetLocalizedTexts();
            CompatibilityInfoViewModel.Configure(FirmwareLoader.Models.StartUploadingIcon.RightArrow, "/FirmwareManager/FSO/ReadyToUploadMessage", "/FirmwareManager/Views/UserControls/NextButton", loadFirmwareHeaderXPath);
        }

        /// <summary>
        /// The main message switches to the up-to-date text and both package panels are hidden.
        /// </summary>
        private void HandleUpdateIsNotNeeded()
        {
            mainMessageXPath = fsoFirmwareUpdateIsUpToDateXPath;
            SetLocalizedTexts();
            FsoUpdatePackageMetadata.IsVisible = false;
            CompatibilityInfoViewModel.IsVisible = false;
        }

        private void InitializeLocalizationProvider()
        {
            localizationProvider.LanguageChanging += OnLanguageChanged;
            SetLocalizedTexts();
        }

        private void OnConnectionChange(object sender, ConnectionChangedEventArgs e)
        {
            // Null args count as disconnected and disable the start button.
            CompatibilityInfoViewModel.StartButtonEnabled = e?.IsConnected ?? false;
        }

        /// <summary>
        /// Removes itself first so one dialog close publishes exactly one close request, naming the
        /// loader view model type and this container's drive.
        /// </summary>
        private void OnFsoPackageIsInvalidClosed(object sender, EventArgs e)
        {
            messageWindowService.Closed -= OnFsoPackageIsInvalidClosed;
            eventAggregator.GetEvent<Core.Lib.ViewModel.Events.DriveViewModelCloseRequestedEvent>().Publish(new Core.Lib.ViewModel.Events.DriveViewModelCloseRequestedEventArgs(typeof(FsoFirmwareLoaderViewModel), uiDriveContainer.Drive));
        }

        private void OnFsoUpdatePackageModelStateChangedEvent(IdentifiableEventArgs<FsoUpdateInformationStateChanged> args)
        {
            // Null payloads and events for another shared identifier are dropped.
            if (args?.Payload == null || args.Identifier != sharedViewModelIdentifer)
            {
                return;
            }

            var state = args.Payload.State;
            var trigger = args.Payload.Trigger;
            logger.Debug("Current state: " + Enum.GetName(typeof(FsoUpdateInformationState), state));
            logger.Debug("Triggered " + (trigger.HasValue ? Enum.GetName(typeof(FsoUpdateInformationTrigger), trigger.Value) : "null") + " ");
            // Stays Current unless a branch below changes it; the finally block always applies the
            // final value.
            FsoFirmwareState fsoState = FsoFirmwareState.Current;
            // Runs before the connection check, so an invalid package still triggers the error
            // dialog while the drive is disconnected.
            ConfigureFsoUpdatePackageMetadata();

            try
            {
                // Returning here still runs the finally block: for example, ReadyToFixUnstableFso
                // on a disconnected drive shows the module as Current, not Unstable.
                if (uiDriveContainer.Drive?.IsConnected != true)
                {
                    return;
                }

                if (state == FsoUpdateInformationState.ReadyToFixUnstableFso)
                {
                    fsoState = FsoFirmwareState.Unstable;
                    HandleReadyToFixUnstableFso();
                }
                else if (state == FsoUpdateInformationState.ReadyToBeUploaded)
                {
                    HandlePackageReadyToBeUploaded();
                }
                else if (state == FsoUpdateInformationState.PackageIncompatibleOrUpdateNotNeeded)
                {
                    if (trigger == FsoUpdateInformationTrigger.NotCompatible)
                    {
                        HandlePackageNotCompatible();
                    }
                    else if (trigger == FsoUpdateInformationTrigger.UpdateIsNotNeeded)
                    {
                        fsoState = FsoFirmwareState.UpToDate;
                        HandleUpdateIsNotNeeded();
                    }
                }
            }
            finally
            {
                ConfigureFsoModuleInfo(fsoState);
            }
        }

        private void OnLanguageChanged(object sender, LanguageChangedEventArgs e)
        {
            SetLocalizedTexts();
        }

        private void SetLocalizedTexts()
        {
            // Both properties are retranslated together from the current keys, so the title and
            // message always change language at the same moment.
            FsoFirmwareUpdateDescription = localizationProvider.GetTranslation(mainMessageXPath);
            FsoFirmwareUpdateTitle = localizationProvider.GetTranslation(fsoFirmwareUpdateTitleXPath);
        }

        private void ShowFsoPackageIsInvalidErrorMessage()
        {
            DialogConfiguration dialogConfiguration = new DialogConfiguration(localizationProvider.GetTranslation(packageLoadingFailuredMessageXPath),
                                                                              localizationProvider.GetTranslation(errorCaptionXPath), Guid.Empty,
                                                                              MessageBoxButton.OK);
            // Removing before adding ensures a single handler even if the error is shown more than
            // once.
            messageWindowService.Closed -= OnFsoPackageIsInvalidClosed;
            messageWindowService.Closed += OnFsoPackageIsInvalidClosed;
            messageWindowService.Show(Core.Lib.UserControls.MessageWindowServices.DialogType.Information, dialogConfiguration);
        }
    }
}
