/*
 * Coordinates the package-selection screen: it listens for package-selector state changes on the
 * event aggregator and for drive connection changes, and pushes the results into its child view
 * models for compatibility info, package details and firmware metadata. Construction wires in the
 * collaborators and subscribes to state events. Initialize must then bind the shared identifier
 * and drive container before drive-related updates can flow. Dispose releases the child view
 * models, the selector model and all subscriptions.
 */
using System;
using System.ComponentModel;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Lib.UserControls.MessageWindowServices;
using FirmwareManager.Common.Models;
using FirmwareManager.FirmwareLoader.Models;
using FirmwareManager.FirmwareLoader.Resources.Strings;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.FirmwareLoader
{
    public class PackageSelectorViewModel : BaseViewModel, IPackageSelectorViewModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly IMessageWindowService _messageWindowService;
        /// <summary>
        /// Starts true, so the screen opens showing only the package browser until a valid package
        /// is reported.
        /// </summary>
        private bool _isOnlyPackageBrowserVisible = true;
        private IPackageSelectorModel _packageSelector;
        /// <summary>
        /// Holds its default value until Initialize runs. Incoming state events are matched against
        /// it, so instances sharing one aggregator react only to their own events.
        /// </summary>
        private Guid _sharedViewModelIdentifer;
        private IUiDriveContainer _driveContainer;
        private ICompatibilityInfoViewModel _compatibilityInfoViewModel;
        private IFirmwareMetadataViewModel _driveMetadataViewModel;
        private IPackageDetailsViewModel _packageDetailsViewModel;
        private IPackageFileSelectorViewModel _packageFileSelectorViewModel;

        public PackageSelectorViewModel(IEventAggregator eventAggregator, ILocalizationProvider localizationProvider,
            IPackageFileSelectorViewModel packageFileSelectorViewModel,
            IPackageSelectorModel packageSelector, IPackageDetailsViewModel packageDetailsViewModel,
            IFirmwareMetadataViewModel driveMetadataViewModel, IMessageWindowService messageWindowService,
            ICompatibilityInfoViewModel compatibilityInfoViewModel)
        {
            _eventAggregator = eventAggregator;
            _localizationProvider = localizationProvider;
            PackageFileSelectorViewModel = packageFileSelectorViewModel;
            _packageSelector = packageSelector;
            CompatibilityInfoViewModel = compatibilityInfoViewModel;
            PackageDetailsViewModel = packageDetailsViewModel;
            DriveMetadataViewModel = driveMetadataViewModel;
            _messageWindowService = messageWindowService;
            // With no aggregator the view model still works as a container for its children but
            // never receives state-change events.
            if (eventAggregator == null) return;
            eventAggregator.GetEvent<PackageSelectorStateChangedEvent>().Subscribe(OnPackageSelectorStateChanged);
        }

        public ICompatibilityInfoViewModel CompatibilityInfoViewModel
        {
            get => _compatibilityInfoViewModel;
            private set => _compatibilityInfoViewModel = value;
        }

        public IFirmwareMetadataViewModel DriveMetadataViewModel
        {
            get => _driveMetadataViewModel;
            private set => _driveMetadataViewModel = value;
        }

        public bool IsOnlyPackageBrowserVisible
        {
            get => _isOnlyPackageBrowserVisible;
            set
            {
                if (value == _isOnlyPackageBrowserVisible) return;

                _isOnlyPackageBrowserVisible = value;
                NotifyPropertyChanged(nameof(IsOnlyPackageBrowserVisible));
            }
        }

        public IPackageDetailsViewModel PackageDetailsViewModel
        {
            get => _packageDetailsViewModel;
            private set => _packageDetailsViewModel = value;
        }

        public IPackageFileSelectorViewModel PackageFileSelectorViewModel
        {
            get => _packageFileSelectorViewModel;
            private set => _packageFileSelectorViewModel = value;
        }

        /// <summary>
        /// Call after construction. The identifier and container are forwarded to the selector
        /// model and the compatibility view model, while the file selector only receives the
        /// identifier.
        /// </summary>
        public void Initialize(Guid sharedViewModelIdentifer, IUiDriveContainer driveContainer)
        {
            _sharedViewModelIdentifer = sharedViewModelIdentifer;
            _driveContainer = driveContainer;
            // A null container skips both drive subscriptions, so connection changes never reach
            // the metadata view model. The null is still passed on to the children below.
            if (_driveContainer != null)
            {
                _driveContainer.Subscribe(OnDriveConnectionChanged);
                _driveContainer.PropertyChanged += OnDriveContainerPropertyChanged;
            }

            _packageSelector.Initialize(sharedViewModelIdentifer, _driveContainer);
            CompatibilityInfoViewModel.Initialize(sharedViewModelIdentifer, driveContainer);
            PackageFileSelectorViewModel.Initialize(sharedViewModelIdentifer);
        }

        /// <summary>
        /// Each child is disposed and then set to null, so a second call finds nothing left to
        /// release in these blocks.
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

            if (_packageSelector != null)
            {
                _packageSelector.Dispose();
                _packageSelector = null;
            }

            if (_driveContainer != null)
            {
                // Both the connection callback and the PropertyChanged handler are detached here.
                _driveContainer.Unsubscribe(OnDriveConnectionChanged);
                _driveContainer.PropertyChanged -= OnDriveContainerPropertyChanged;
                _driveContainer = null;
            }

            _eventAggregator.GetEvent<PackageSelectorStateChangedEvent>()
                .Unsubscribe(OnPackageSelectorStateChanged);
        }

        /// <summary>
        /// The null-conditional chain yields null when the container or drive is missing. The null
        /// check treats that the same as an explicit false, so both cases select the OnlineDrive
        /// source with no configuration. Only a drive reporting true gets a MetadataConfiguration,
        /// built from its kind and system software version.
        /// </summary>
        private void ConfirmMetadataCompatabilityWithDrive()
        {
            var connected = _driveContainer?.Drive?.IsConnected;
            if (connected == null || !connected.Value)
                DriveMetadataViewModel.Configure(FirmwareMetadataSource.OnlineDrive, null);
            else
                DriveMetadataViewModel.Configure(FirmwareMetadataSource.LocalBinary,
                    new MetadataConfiguration(string.Empty, _driveContainer?.Drive?.DriveProperties?.Kind,
                        _driveContainer?.Drive?.DriveProperties?.SystemSoftwareVersion, connected.Value,
                        LogStrings.AssociatedEventName_Connected));
        }

        /// <summary>
        ///     If drive connectivity changes we need to update the UI accordingly
        /// </summary>
        /// <param name="sender">The caller</param>
        /// <param name="e">Event parameters</param>
        private void OnDriveConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // Connection callbacks and IsConnected property changes both end here, so either
            // notification path refreshes the metadata view.
            ConfirmMetadataCompatabilityWithDrive();
        }

        /// <summary>
        /// Branch order matters. The first three branches need both
        /// CompatibilityAcknowledgementNeeded and a specific trigger. An AcknowledgementNeeded
        /// event with any other trigger falls through to the trigger-only checks.
        /// CompatibilityAcknowledgementNotNeeded is consumed whatever its trigger. For example, a
        /// NotNeeded state with trigger PackageValid configures the acknowledge hint and never
        /// calls OnPackageValid.
        /// </summary>
        private void OnPackageSelectorStateChanged(IdentifiableEventArgs<PackageSelectorStateChanged> e)
        {
            // A null event or payload is dropped, as is any event raised for a different shared
            // identifier.
            if (e?.Payload == null || e.Identifier != _sharedViewModelIdentifer) return;

            var state = e.Payload.State;
            var trigger = e.Payload.Trigger;
            if (state == PackageSelectionState.CompatibilityAcknowledgementNeeded &&
                trigger == PackageSelectionTrigger.OlderPackage)
                CompatibilityInfoViewModel.Configure(StartUploadingIcon.RightInvalidArrow,
                    "AcknowledgementNeeded_Message_Row1", "AcknowledgementNeeded_Message_Row2", true, false,
                    "AcknowledgementNeeded_Message_Row1_Highlight",
                    "AcknowledgementNeeded_Message_Row2_Highlight");
            else if (state == PackageSelectionState.CompatibilityAcknowledgementNeeded &&
                     trigger == PackageSelectionTrigger.IncompatiblePackage)
                CompatibilityInfoViewModel.Configure(StartUploadingIcon.RightInvalidArrow,
                    "AcknowledgementNeeded_Message_Row1Mismatch", "AcknowledgementNeeded_Message_Row2", true, false,
                    "AcknowledgementNeeded_Message_Row1Mismatch_Highlight",
                    "AcknowledgementNeeded_Message_Row2_Highlight");
            else if (state == PackageSelectionState.CompatibilityAcknowledgementNeeded &&
                     trigger == PackageSelectionTrigger.NoMetadataInPackage)
                CompatibilityInfoViewModel.Configure(StartUploadingIcon.RightArrow,
                    "AcknowledgementNeeded_Message_NoPackageMetaDataRow1",
                    "AcknowledgementNeeded_Message_Row2_NoMetaData", true, false,
                    "AcknowledgementNeeded_Message_NoPackageMetaDataRow1_Highlight",
                    "AcknowledgementNeeded_Message_Row2_Highlight");
            else if (state == PackageSelectionState.CompatibilityAcknowledgementNotNeeded)
            {
                // This overload takes only the icon and three resource keys, unlike the
                // seven-argument calls used for the acknowledgement-needed cases.
                CompatibilityInfoViewModel.Configure(StartUploadingIcon.RightArrow, "HintText_Acknowledge",
                    "AcknowledgementNeeded_Message_Row1", "AcknowledgementNeeded_Message_Row2");
            }
            else if (trigger == PackageSelectionTrigger.PackageInvalid)
            {
                OnPackageInvalid();
            }
            else if (trigger == PackageSelectionTrigger.PackageValid)
            {
                OnPackageValid();
            }
            else if (trigger == PackageSelectionTrigger.StartUploadingRequested)
            {
                OnStartUploadingInitiated();
            }
        }

        private static void OnStartUploadingInitiated()
        {
        }

        /// <summary>
        /// Returns the screen to browser-only mode and refreshes the details with whatever package
        /// is still selected, which may be null. It then clears the compatibility panel before the
        /// warning dialog is shown, so the panel is already reset while the dialog is open.
        /// </summary>
        private void OnPackageInvalid()
        {
            IsOnlyPackageBrowserVisible = true;
            PackageDetailsViewModel.ConfigureWithLpPackage(_packageSelector.SelectedFirmware?.PackageInfo);
            CompatibilityInfoViewModel.ClearConfiguration();
            // Caption and message are looked up through the localization provider by key at the
            // moment the dialog is shown.
            _messageWindowService.ShowDialog(DialogType.Warning,
                new DialogConfiguration(_localizationProvider.GetTranslation("ErrorMessageInvalidPackage_Caption"),
                    _localizationProvider.GetTranslation("ErrorMessageInvalidPackage_Message"), Guid.Empty));
        }

        /// <summary>
        /// Details are filled in before the browser-only flag is cleared, so the expanded view has
        /// its package info when its property-changed notification fires.
        /// </summary>
        private void OnPackageValid()
        {
            PackageDetailsViewModel.ConfigureWithLpPackage(_packageSelector.SelectedFirmware?.PackageInfo);
            IsOnlyPackageBrowserVisible = false;
        }

        private void OnDriveContainerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is compared ignoring case. Other property changes on the container
            // are ignored.
            if (string.Equals(e.PropertyName, "IsConnected", StringComparison.OrdinalIgnoreCase))
                ConfirmMetadataCompatabilityWithDrive();
        }
    }
}
