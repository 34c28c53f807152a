/*
 * A view model for FSO firmware updates that turns state-change events into what the update screen
 * shows. It subscribes to those events in its constructor and ignores any event whose identifier
 * differs from the one given to Initialize. For each accepted event it sets up three child view
 * models: the package card, the compatibility card and the drive card. It also sets a translated
 * title and description, which are translated again whenever the language changes. A package
 * version that failed to read hides the cards and shows a warning, and closing that warning
 * publishes a request to close the loader for the drive.
 */
using System;
using System.Windows;
using FirmwareManager.FirmwareLoader.Models;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Utilities;
using Core.Lib.ViewModel;
using Core.Lib.ViewModel.Events;
using Core.UserControls.MessageWindowServices;
using FirmwareManager.FirmwareLoader;
using Microsoft.Practices.Prism.PubSubEvents;
using PdfControlLibrary.HelperClasses;
using Core.Models;

namespace FirmwareManager.FSO
{
    /// <inheritdoc cref="IFsoUpdateInformationViewModel" />
    public class FsoUpdateInformationViewModel : BaseViewModel, IFsoUpdateInformationViewModel
    {
        #region Private fields

        private readonly IEventAggregator eventAggregator;
        private readonly ICustomLogger logger;
        private readonly IMessageWindowService messageWindowService;
        private string fsoFirmwareUpdateDescription;
        private string fsoFirmwareUpdateTitle;
        private IFsoUpdateModel fsoUpdateModel;
        private ILocalizationProvider localizationProvider;
        /// <summary>
        /// Resource key of the description that is currently shown. CommitUpdateToGui translates
        /// it, so a language change re-translates whichever key the last state set.
        /// </summary>
        private string visibleDescriptionKey;
        /// <summary>
        /// Set in Initialize and compared with each state event's identifier, so that only events
        /// meant for this instance are handled.
        /// </summary>
        private Guid sharedGuid;
        private IUiDriveContainer driveContainer;
        private ICompatibilityInfoViewModel compatibilityInfoViewModel;
        private IFsoFirmwareInfoViewModel driveFsoMetadataViewModel;
        private IFsoFirmwareInfoViewModel fsoUpdatePackageMetadata;

        #endregion

        #region Constructors

        /// <summary>
        /// localizationProvider must not be null, because SubscribeLanguageChanging uses it without
        /// a check. A null eventAggregator only skips the state subscription.
        /// </summary>
        public FsoUpdateInformationViewModel(IEventAggregator eventAggregator, ILocalizationProvider localizationProvider, IFsoUpdateModel fsoUpdateModel, IFsoFirmwareInfoViewModel fsoUpdatePackageMetadata, IFsoFirmwareInfoViewModel driveMetadataViewModel, IMessageWindowService messageWindowService, ICompatibilityInfoViewModel compatibilityInfoViewModel, ICustomLogger logger)
        {
            this.eventAggregator = eventAggregator;
            this.localizationProvider = localizationProvider;
            this.fsoUpdateModel = fsoUpdateModel;
            this.logger = logger;

            CompatibilityInfoViewModel = compatibilityInfoViewModel;
            FsoUpdatePackageMetadata = fsoUpdatePackageMetadata;
            DriveFsoMetadataViewModel = driveMetadataViewModel;
            this.messageWindowService = messageWindowService;
            // This must be set before SubscribeLanguageChanging runs, because that method commits
            // the first translation using this key.
            visibleDescriptionKey = nameof(StringResources.msgFsoLoaderUpdateDescription);

            this.eventAggregator?.GetEvent<FsoUpdateInformationStateChangedEvent>().Subscribe(OnStateChanged);
            SubscribeLanguageChanging();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// ViewModel of the component that handles the compatibility status of the package file
        /// </summary>
        public ICompatibilityInfoViewModel CompatibilityInfoViewModel
        {
            get => compatibilityInfoViewModel;
            private set => compatibilityInfoViewModel = value;
        }

        /// <summary>
        /// ViewModel of the component that handles data regarding the firmware on the drive
        /// </summary>
        public IFsoFirmwareInfoViewModel DriveFsoMetadataViewModel
        {
            get => driveFsoMetadataViewModel;
            private set => driveFsoMetadataViewModel = value;
        }

        /// <inheritdoc />
        public string FsoFirmwareUpdateDescription
        {
            // Returns an empty string while nothing has been set. The setter raises
            // PropertyChanged only when the text really changes, so committing the same
            // translation again notifies nothing.
            get => fsoFirmwareUpdateDescription ?? string.Empty;
            set
            {
                if (value == fsoFirmwareUpdateDescription)
                {
                    return;
                }

                fsoFirmwareUpdateDescription = value;
                NotifyPropertyChanged(nameof(FsoFirmwareUpdateDescription));
            }
        }

        /// <inheritdoc />
        public string FsoFirmwareUpdateTitle
        {
            get => fsoFirmwareUpdateTitle ?? string.Empty;
            set
            {
                if (value == fsoFirmwareUpdateTitle)
                {
                    return;
                }

                fsoFirmwareUpdateTitle = value;
                NotifyPropertyChanged(nameof(FsoFirmwareUpdateTitle));
            }
        }

        /// <summary>
        /// Firmware update package ViewModel
        /// </summary>
        public IFsoFirmwareInfoViewModel FsoUpdatePackageMetadata
        {
            get => fsoUpdatePackageMetadata;
            private set => fsoUpdatePackageMetadata = value;
        }

        #endregion

        #region Public methods

        /// <inheritdoc />
        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer, FsoModuleAndPackageData data)
        {
            // The identifier is stored before the null check, so event filtering uses it even when
            // a null container makes the method return early.
            logger.Info(nameof(Initialize));

            sharedGuid = sharedViewModelIdentifer;

            if (driveContainer == null)
            {
                return;
            }

            this.driveContainer = driveContainer;

            // Removing the handler and then adding it keeps a single OnConnectionChanged handler
            // if Initialize is called again with the same container.
            this.driveContainer.Unsubscribe(OnConnectionChanged);
            this.driveContainer.Subscribe(OnConnectionChanged);

            // The model and the compatibility card get the same identifier and container as this
            // view model.
            fsoUpdateModel.Initialize(sharedViewModelIdentifer, driveContainer, data);
            CompatibilityInfoViewModel.Initialize(sharedViewModelIdentifer, driveContainer);

            logger.Info($"{nameof(Initialize)} done");
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Every handler this instance attached is removed first: the state event, the
            // connection handler, the dialog Closed handler and the language handler. Then the
            // children are disposed and the fields are set to null.
            eventAggregator.GetEvent<FsoUpdateInformationStateChangedEvent>().Unsubscribe(OnStateChanged);
            this.driveContainer?.Unsubscribe(OnConnectionChanged);

            if (messageWindowService != null)
            {
                messageWindowService.Closed -= MessageWindowClosed;
            }

            if (localizationProvider != null)
            {
                localizationProvider.LanguageChanging -= ReloadText;
            }
            fsoUpdateModel?.Dispose();
            CompatibilityInfoViewModel?.Dispose();
            FsoUpdatePackageMetadata?.Dispose();
            DriveFsoMetadataViewModel?.Dispose();
            localizationProvider = null;
            fsoUpdateModel = null;
            driveContainer = null;
            CompatibilityInfoViewModel = null;
            FsoUpdatePackageMetadata = null;
            DriveFsoMetadataViewModel = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Sets the details about the firmware on the drive
        /// </summary>
        private void SetDriveControlDetails(FsoFirmwareState fsoFirmwareState = FsoFirmwareState.Current)
        {
            // A null drive version shows as an empty string. Called without an argument, the card
            // shows the Current state.
            DriveFsoMetadataViewModel.Configure(fsoFirmwareState, fsoUpdateModel.FsoModuleAndPackageData.DriveFsoModuleType.GetName(), fsoUpdateModel.FsoModuleAndPackageData.DriveFsoVersion?.ToString() ?? string.Empty, nameof(StringResources.msgFsoLoaderFirmwareCardTitle), nameof(StringResources.msgFirmwareLoaderFirmwareCardModuleTypeLabel));
        }

        /// <summary>
        /// There are three outcomes. A null PackageVersion does nothing. An unsuccessful one goes
        /// to HandleDisconnect. Otherwise the package card is set to ReadyToUpdate with the drive's
        /// module type name and the package version text. This runs for every accepted state event,
        /// before the drive connection is checked.
        /// </summary>
        private void HandleConnect()
        {
            if (fsoUpdateModel.FsoModuleAndPackageData.PackageVersion == null)
            {
                return;
            }

            if (!fsoUpdateModel.FsoModuleAndPackageData.PackageVersion.Success)
            {
                HandleDisconnect();
                return;
            }

            FsoUpdatePackageMetadata.Configure(FsoFirmwareState.ReadyToUpdate, fsoUpdateModel.FsoModuleAndPackageData.DriveFsoModuleType.GetName(), fsoUpdateModel.FsoModuleAndPackageData.PackageVersion.ToString(), nameof(StringResources.msgFsoLoaderFsoUpdateCardTitle), nameof(StringResources.msgFirmwareLoaderFirmwareCardModuleTypeLabel));
            logger.Debug("Connect Triggered: Drive FSO Version Result is successful");
        }

        private void HandleDisconnect()
        {
            // Both cards are hidden before the warning dialog opens, so they stay hidden behind
            // it.
            FsoUpdatePackageMetadata.IsVisible = false;
            CompatibilityInfoViewModel.IsVisible = false;
            ErrorManaging();
        }

        /// <summary>
        /// Neither the description key nor the committed text changes here, so the description left
        /// by the previous state stays on screen.
        /// </summary>
        private void SetNotCompatibleToUpdate()
        {
            FsoUpdatePackageMetadata.IsVisible = true;

            CompatibilityInfoViewModel.IsVisible = true;
            CompatibilityInfoViewModel.Configure(StartUploadingIcon.RightInvalidArrow, nameof(StringResources.msgStartFsoLoaderUploadStateIncompatibleModule), nameof(StringResources.msgStartFsoLoaderUploadStateNotUpdatableDescription));
        }

        private void SetReadyToFixUnstableFsoState()
        {
            FsoUpdatePackageMetadata.IsVisible = true;
            CompatibilityInfoViewModel.IsVisible = true;
            // The key is changed before CommitUpdateToGui so that the new description is
            // translated and shown at once.
            visibleDescriptionKey = nameof(StringResources.msgFsoLoaderUnstableFsoDescription);
            CommitUpdateToGui();
            CompatibilityInfoViewModel.Configure(StartUploadingIcon.RightArrow, nameof(StringResources.msgStartFsoLoaderUploadStateUnstableFso), nameof(StringResources.msgStartFsoLoaderUploadStateUnstableFsoDescription), nameof(StringResources.msgStartFsoLoaderUploadStateUpdateAvailable));
        }

        private void SetUpToDate()
        {
            // Unlike the other states, both cards are hidden here.
            visibleDescriptionKey = nameof(StringResources.msgFsoLoaderUpToDateDescription);
            CommitUpdateToGui();
            FsoUpdatePackageMetadata.IsVisible = false;
            CompatibilityInfoViewModel.IsVisible = false;
        }

        /// <summary>
        /// Subscribes to language changing events to update the description
        /// </summary>
        private void SubscribeLanguageChanging()
        {
            // ReloadText is removed in Dispose. If this handler were left attached, language
            // changes would keep reaching a disposed instance.
            localizationProvider.LanguageChanging += ReloadText;

            CommitUpdateToGui();
        }

        private void CommitUpdateToGui()
        {
            // The title always uses the same key, and only the description follows
            // visibleDescriptionKey. The translations are cast to string.
            FsoFirmwareUpdateDescription = (string)localizationProvider.GetTranslation(visibleDescriptionKey);
            FsoFirmwareUpdateTitle = (string)localizationProvider.GetTranslation(nameof(StringResources.msgStartFsoLoaderUpdateToTitle));
        }

        private void OnConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // Null event args count as disconnected, so the start button is enabled only for a
            // non-null event reporting a connection.
            CompatibilityInfoViewModel.StartButtonEnabled = e != null && e.IsConnected;
        }

        private void ErrorManaging()
        {
            DialogConfiguration configuration = new DialogConfiguration((string)localizationProvider.GetTranslation(nameof(StringResources.msgFsoWarning)), (string)localizationProvider.GetTranslation(nameof(StringResources.msgFsoWarningMessageText)), MessageBoxButton.OK);
            // Removing and then adding the handler means repeated warnings leave one Closed
            // handler. The dialog offers only an OK button.
            messageWindowService.Closed -= MessageWindowClosed;
            messageWindowService.Closed += MessageWindowClosed;
            messageWindowService.Show(DialogType.DialogSimpleButtons, configuration);
        }

        private void MessageWindowClosed(object sender, EventArgs e)
        {
            // The handler detaches itself, so only the first close after a warning publishes the
            // close request. The request names the FsoFirmwareLoaderViewModel type and the current
            // drive.
            messageWindowService.Closed -= MessageWindowClosed;
            eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Publish(new DriveViewModelCloseRequestedEventArgs(typeof(FsoFirmwareLoaderViewModel), driveContainer.Drive));
        }

        /// <summary>
        /// Reacts to a change of the FSO update information state
        /// </summary>
        private void OnStateChanged(IdentifiableEventArgs<FsoUpdateInformationStateChanged> e)
        {
            // A null event or payload, or one with a different identifier, is ignored before
            // anything is logged or changed.
            if (e?.Payload == null || e.Identifier != sharedGuid)
            {
                return;
            }
            FsoUpdateInformationState state = e.Payload.State;
            FsoUpdateInformationTrigger? trigger = e.Payload.Trigger;
            logger.Debug("FsoUpdateInformation State : " + Enum.GetName(typeof(FsoUpdateInformationState), state));
            logger.Debug("FsoUpdateInformation Trigger: " + (trigger.HasValue ? Enum.GetName(typeof(FsoUpdateInformationTrigger), trigger.Value) : "null") + "\n");

            // This is the drive card state used by the finally block. It stays Current unless a
            // branch below changes it.
            FsoFirmwareState driveMetadataVmNextfsoFirmwareState = FsoFirmwareState.Current;
            // HandleConnect runs even when the drive turns out to be disconnected below. It can
            // therefore still configure the package card or show the warning.
            HandleConnect();

            // Because of the finally block, every path after this point updates the drive card,
            // including the early return for a disconnected drive. For example,
            // PackageIncompatibleOrUpdateNotNeeded with the UpdateIsNotNeeded trigger calls
            // SetUpToDate and sets the drive card to UpToDate. With any other trigger, including
            // null, nothing on screen changes except the drive card, which is set to Current.
            try
            {
                // A null Drive and a disconnected drive are handled the same way: the state is not
                // applied.
                if (driveContainer.Drive?.IsConnected != true)
                {
                    return;
                }

                // To be updated
                if (state == FsoUpdateInformationState.ReadyToFixUnstableFso)
                {
                    // The drive card state is chosen before the view is switched, so the finally
                    // block shows Unstable even if the switch throws.
                    driveMetadataVmNextfsoFirmwareState = FsoFirmwareState.Unstable;
                    SetReadyToFixUnstableFsoState();
                    return;
                }

                if (state == FsoUpdateInformationState.ReadyToBeUploaded)
                {
                    driveMetadataVmNextfsoFirmwareState = FsoFirmwareState.Current;
                    SetReadyToBeUploaded();
                    return;
                }

                // Cannot be updated
                if (state == FsoUpdateInformationState.PackageIncompatibleOrUpdateNotNeeded)
                {
                    // The NotCompatible trigger keeps the drive card at Current and leaves the
                    // description unchanged.
                    if (trigger == FsoUpdateInformationTrigger.NotCompatible)
                    {
                        driveMetadataVmNextfsoFirmwareState = FsoFirmwareState.Current;
                        SetNotCompatibleToUpdate();
                    }
                    else if (trigger == FsoUpdateInformationTrigger.UpdateIsNotNeeded)
                    {
                        driveMetadataVmNextfsoFirmwareState = FsoFirmwareState.UpToDate;
                        SetUpToDate();
                    }
                }
            }
            finally
            {
                SetDriveControlDetails(driveMetadataVmNextfsoFirmwareState);
            }
        }

        private void SetReadyToBeUploaded()
        {
            // The compatibility card gets the same icon and text keys as the unstable state. Only
            // the description key differs.
            FsoUpdatePackageMetadata.IsVisible = true;

            CompatibilityInfoViewModel.IsVisible = true;
            visibleDescriptionKey = nameof(StringResources.msgFsoLoaderUpdateDescription);
            CommitUpdateToGui();
            CompatibilityInfoViewModel.Configure(StartUploadingIcon.RightArrow, nameof(StringResources.msgStartFsoLoaderUploadStateUnstableFso), nameof(StringResources.msgStartFsoLoaderUploadStateUnstableFsoDescription), nameof(StringResources.msgStartFsoLoaderUploadStateUpdateAvailable));
        }

        /// <summary>
        /// React to language changed event
        /// </summary>
        private void ReloadText(object sender, LanguageChangedEventArgs e)
        {
            // Re-translates the current description key and the fixed title, so the state does not
            // need to be applied again after a language change.
            CommitUpdateToGui();
        }

        #endregion
    }
}
