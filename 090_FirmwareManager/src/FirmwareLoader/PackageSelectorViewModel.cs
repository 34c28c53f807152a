/*
 * Coordinates the package selection stage. It owns a selection model and child view models for
 * picking a file, package details, drive metadata and compatibility info. Selection changes arrive
 * as PackageSelectorStateChangedEvent and are filtered by the Guid given to Initialize. Depending
 * on their state and trigger, they reconfigure the compatibility panel, fill or reset the package
 * details, or show an error dialog. Separately, drive metadata is rebuilt whenever the drive
 * container reports a connection change or a new Drive. Initialize must run before the children
 * are used, because it hands them the shared Guid and the container.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.ViewModel;
using FirmwareManager.Common.Models;
using FirmwareManager.FirmwareLoader.Models;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.ComponentModel;
using System.Windows;

namespace FirmwareManager.FirmwareLoader
{
    public class PackageSelectorViewModel : BaseViewModel, IPackageSelectorViewModel
    {
        #region Constants

        /// <summary>
        /// Localization key used as the metadata panel's placeholder content when no connected
        /// drive is available.
        /// </summary>
        private const string driveMetadataAdditionalInfoXPath = "FirmwareManager/FirmwareLoader/DriveMetadataAdditionalInfo";

        /// <summary>
        /// Localization key for the metadata panel's title, used whether or not a drive is
        /// connected.
        /// </summary>
        private const string driveMetadataTitleXPath = "FirmwareManager/FirmwareLoader/DriveMetadataTitle";

        #endregion Constants

        #region Fields

        private readonly IEventAggregator eventAggregator;

        private readonly ILocalizationProvider localizationProvider;

        private readonly IMessageWindowService messageWindowService;

        /// <summary>
        /// Localization keys for the invalid package dialog. They are resolved through the
        /// localization provider each time the dialog is shown.
        /// </summary>
        private readonly string packageInvalidCaptionXPath = "FirmwareManager/FirmwareLoader/PackageSelectionErrorCaption";

        private readonly string packageInvalidMessageXPath = "FirmwareManager/FirmwareLoader/PackageSelectionErrorMessage";

        private IPackageSelectorModel packageSelectorModel;

        /// <summary>
        /// Set by Initialize. State-change events carrying any other identifier are ignored.
        /// </summary>
        private Guid sharedViewModelIdentifer;

        private IUiDriveContainer uiDriveContainer;

        #endregion Fields

        #region Constructors

        public PackageSelectorViewModel(IEventAggregator eventAggregator, ILocalizationProvider localizationProvider,
            IPackageFileSelectorViewModel packageFileSelectorViewModel, IPackageSelectorModel packageSelector,
            IPackageDetailsViewModel packageDetailsViewModel, IFirmwareMetadataViewModel driveMetadataViewModel,
            IMessageWindowService messageWindowService, ICompatibilityInfoViewModel compatibilityInfoViewModel)
        {
            this.eventAggregator = eventAggregator;
            this.messageWindowService = messageWindowService;
            this.localizationProvider = localizationProvider;
            packageSelectorModel = packageSelector;
            CompatibilityInfoViewModel = compatibilityInfoViewModel;
            PackageFileSelectorViewModel = packageFileSelectorViewModel;
            PackageDetailsViewModel = packageDetailsViewModel;
            DriveMetadataViewModel = driveMetadataViewModel;

            // Without an aggregator, selection state changes are never received.
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<PackageSelectorStateChangedEvent>().Subscribe(OnPackageSelectorStateChangedEvent);
            }
        }

        #endregion Constructors

        #region Properties

        public ICompatibilityInfoViewModel CompatibilityInfoViewModel { get; private set; }

        public IFirmwareMetadataViewModel DriveMetadataViewModel { get; private set; }

        public IPackageDetailsViewModel PackageDetailsViewModel { get; private set; }

        public IPackageFileSelectorViewModel PackageFileSelectorViewModel { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Stores the identifier and container before the children are initialized. A null
        /// container means no connection or Drive tracking, but the model and the compatibility
        /// view still receive it.
        /// </summary>
        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer)
        {
            this.sharedViewModelIdentifer = sharedViewModelIdentifer;
            uiDriveContainer = driveContainer;

            if (uiDriveContainer != null)
            {
                uiDriveContainer.Subscribe(OnConnectionChange);
                uiDriveContainer.PropertyChanged += OnUiDriveChanged;
            }

            // The model, the compatibility view and the file selector get the same identifier, so
            // their events pass this class's filter and the parent loader's filter.
            packageSelectorModel.Initialize(sharedViewModelIdentifer, uiDriveContainer);
            CompatibilityInfoViewModel.Initialize(sharedViewModelIdentifer, driveContainer);
            PackageFileSelectorViewModel.Initialize(sharedViewModelIdentifer);
        }

        /// <summary>
        /// Disposes each child once and sets it to null, so a repeated call skips it. It then
        /// detaches from the container and the aggregator. The container is only released here, not
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (PackageFileSelectorViewModel != null)
            {
                PackageFileSelectorViewModel.Dispose();
                PackageFileSelectorViewModel = null;
            }

            if (PackageDetailsViewModel != null)
            {
                PackageDetailsViewModel.Dispose();
                PackageDetailsViewModel = null;
            }

            if (DriveMetadataViewModel != null)
            {
                DriveMetadataViewModel.Dispose();
                DriveMetadataViewModel = null;
            }

            if (CompatibilityInfoViewModel != null)
            {
                CompatibilityInfoViewModel.Dispose();
                CompatibilityInfoViewModel = null;
            }

            if (packageSelectorModel != null)
            {
                packageSelectorModel.Dispose();
                packageSelectorModel = null;
            }

            if (uiDriveContainer != null)
            {
                uiDriveContainer.Unsubscribe(OnConnectionChange);
                uiDriveContainer.PropertyChanged -= OnUiDriveChanged;
            }

            eventAggregator.GetEvent<PackageSelectorStateChangedEvent>().Unsubscribe(OnPackageSelectorStateChangedEvent);
            uiDriveContainer = null;
        }

        private static void HandleUploading()
        {
        }

        private void ConfigureDriveMetadata()
        {
            // Null when there is no container or no drive, false when the drive is disconnected.
            var isConnected = uiDriveContainer?.Drive?.IsConnected;
            // Covers both null and false. For example, a container without a drive yields null, so
            // the panel gets only the placeholder and title keys.
            if (isConnected != true)
            {
                DriveMetadataViewModel.Configure(FirmwareMetadataSource.OnlineDrive, new MetadataConfiguration(driveMetadataAdditionalInfoXPath,
                    driveMetadataTitleXPath));

                return;
            }

            // Connected case: passes the drive kind and system software version, each of which is
            // null if DriveProperties is null. isConnected.Value is true here.
            DriveMetadataViewModel.Configure(FirmwareMetadataSource.OnlineDrive, new MetadataConfiguration(string.Empty, uiDriveContainer.Drive.DriveProperties?.Kind,
                uiDriveContainer.Drive.DriveProperties?.SystemSoftwareVersion, isConnected.Value, driveMetadataTitleXPath));
        }

        /// <summary>
        /// Missing metadata: a right arrow and a description of uploading without metadata. It uses
        /// the same acknowledgement key as the incompatible case.
        /// </summary>
        private void HandleAcknowledgementNeededImproperPackage()
        {
            CompatibilityInfoViewModel.Configure(ArrowType.RightArrow, "/FirmwareManager/FirmwareLoader/LoadingPackageMissingUploadingDescription", true,
                false, "/FirmwareManager/FirmwareLoader/DamageDriveAcknowledgement");
        }

        /// <summary>
        /// Incompatible package: an invalid arrow variant, its own description, and the same
        /// acknowledgement key as the missing-metadata case.
        /// </summary>
        private void HandleAcknowledgementNeededIncompatiblePackage()
        {
            CompatibilityInfoViewModel.Configure(ArrowType.RightInvalidArrow, "/FirmwareManager/FirmwareLoader/LoadingPackageIncompatibleUploadingDescription",
                true, false, "/FirmwareManager/FirmwareLoader/DamageDriveAcknowledgement");
        }

        /// <summary>
        /// Downgrade: a down arrow with its own description and a different acknowledgement key.
        /// </summary>
        private void HandleAcknowledgementNeededOlderPackage()
        {
            CompatibilityInfoViewModel.Configure(ArrowType.DownArrow, "/FirmwareManager/FirmwareLoader/DowngradeUploadingDescription", true,
                false, "/FirmwareManager/FirmwareLoader/CauseProblemsAcknowledgement");
        }

        /// <summary>
        /// No acknowledgement is needed, so only the arrow and description are passed.
        /// </summary>
        private void HandleAcknowledgementNotNeeded()
        {
            CompatibilityInfoViewModel.Configure(ArrowType.RightArrow, "/FirmwareManager/FirmwareLoader/UploadingDescription");
        }

        /// <summary>
        /// Resets the details and compatibility panels before the modal dialog opens, so data from
        /// the previous package is not left showing behind it.
        /// </summary>
        private void HandleInvalidPackageSelected()
        {
            PackageDetailsViewModel.SetInitialConfiguration();
            CompatibilityInfoViewModel.SetInitialConfiguration();
            ShowFileInvalidErrorMessage();
        }

        private void HandleValidPackageSelected()
        {
            // When no firmware is selected, null is passed on.
            PackageDetailsViewModel.Configure(packageSelectorModel.SelectedFirmware?.PackageInfo);
        }

        private void OnConnectionChange(object sender, ConnectionChangedEventArgs e)
        {
            ConfigureDriveMetadata();
        }

        private void OnPackageSelectorStateChangedEvent(IdentifiableEventArgs<PackageSelectorStateChanged> args)
        {
            // Null arguments, a null payload and events from other instances are ignored.
            if (args?.Payload == null || args.Identifier != sharedViewModelIdentifer)
            {
                return;
            }

            var state = args.Payload.State;
            var trigger = args.Payload.Trigger;

            // State checks come before trigger checks. A needed acknowledgement with any other
            // trigger falls through to the trigger checks below. For example, state
            // CompatibilityAcknowledgementNotNeeded with trigger PackageValid only reconfigures
            // the compatibility panel, and the package details are not refreshed by this event.
            if (state == PackageSelectionState.CompatibilityAcknowledgementNeeded)
            {
                if (trigger == PackageSelectionTrigger.OlderPackage)
                {
                    HandleAcknowledgementNeededOlderPackage();
                    return;
                }
                if (trigger == PackageSelectionTrigger.IncompatiblePackage)
                {
                    HandleAcknowledgementNeededIncompatiblePackage();
                    return;
                }
                if (trigger == PackageSelectionTrigger.NoMetadataInPackage)
                {
                    HandleAcknowledgementNeededImproperPackage();
                    return;
                }
            }

            if (state == PackageSelectionState.CompatibilityAcknowledgementNotNeeded)
            {
                HandleAcknowledgementNotNeeded();

                return;
            }

            if (trigger == PackageSelectionTrigger.PackageInvalid)
            {
                HandleInvalidPackageSelected();

                return;
            }

            if (trigger == PackageSelectionTrigger.PackageValid)
            {
                HandleValidPackageSelected();
                return;
            }

            if (trigger == PackageSelectionTrigger.StartUploadingRequested)
            {
                HandleUploading();
                return;
            }
        }

        private void OnUiDriveChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields "Drive", which is compared ignoring case. Every other property change
            // is ignored.
            if (!string.Equals(e.PropertyName, nameof(uiDriveContainer.Drive), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            ConfigureDriveMetadata();
        }

        private void ShowFileInvalidErrorMessage()
        {
            // A modal information dialog with a single OK button. Its message and caption are
            // translated at each call.
            messageWindowService.ShowDialog(DialogType.Information, new DialogConfiguration(localizationProvider.GetTranslation(packageInvalidMessageXPath),
              localizationProvider.GetTranslation(packageInvalidCaptionXPath), MessageBoxButton.OK));
        }

        #endregion Methods
    }
}
