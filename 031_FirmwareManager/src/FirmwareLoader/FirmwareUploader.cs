/*
 * Supplies the WPF binding converters, Prism pub/sub event types and payloads, container
 * registrations and the result object used by the firmware loading screens. The two backup
 * converters turn a BackupCreationDecision into a control's enabled state or visibility and work
 * one way only. Each event carries its payload inside IdentifiableEventArgs, and the payload
 * classes are read-only after construction. The bootstrapper extension maps the loader's model and
 * view-model interfaces to their concrete classes so the container can build them.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Lib.Events;
using Core.UserControls;
using FirmwareManager.Common.Models;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using Core.Lib;

namespace FirmwareManager.FirmwareLoader
{
    #region Converters

    public class BackupCreationDecisionToEnabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            BackupCreationDecision decision;

            // Any value that is not a BackupCreationDecision, including null, disables the control
            // rather than throwing.
            if (value is BackupCreationDecision)
            {
                decision = (BackupCreationDecision)value;
                
            } else {

                return false;
            }

            // Every decision except AlreadyCreated enables the control, so Pending gives true and
            // AlreadyCreated gives false.
            return decision != BackupCreationDecision.AlreadyCreated;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Returning UnsetValue means nothing is written back to the source, so this converter
            // suits one-way bindings only.
            return DependencyProperty.UnsetValue;
        }
    }

    public class BackupCreationDecisionToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            BackupCreationDecision decision;

            if (value is BackupCreationDecision)
            {
                decision = (BackupCreationDecision)value;

            } else
            {

                // A non-enum or null value hides the element, the same result as Pending.
                return Visibility.Collapsed;
            }

            // Only Pending hides the element, and every other decision, AlreadyCreated included,
            // shows it.
            if (decision == BackupCreationDecision.Pending)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }

    public class FirmwareLoaderStateToVisibilityConverter : EnumToVisibilityConverter<FirmwareLoaderState> { }

    #endregion Converters

    #region Events
    public class FirmwareUploadAbortedEvent : PubSubEvent<IdentifiableEventArgs> { }

    public class FirmwareUploadFinishedEvent : PubSubEvent<IdentifiableEventArgs<UploadingProcessResultDTO>>{}

    public class CompatibilityAcknowledgedUIEvent : PubSubEvent<IdentifiableEventArgs<CompatibilityAcknowledged>>{}
    /// <summary>
    /// Read-only wrapper around a single flag, used as the payload of
    /// CompatibilityAcknowledgedUIEvent.
    /// </summary>
    public class CompatibilityAcknowledged
    {
        private readonly bool _acknowledged;

        public CompatibilityAcknowledged(bool acknowledged)
        {
            _acknowledged = acknowledged;
        }

        public bool Acknowledged => _acknowledged;

        /// <summary>
        /// Lets a plain bool be passed where this type is expected, so publishing true builds an
        /// instance whose Acknowledged is true.
        /// </summary>
        public static implicit operator CompatibilityAcknowledged(bool acknowledged)
        {
            return new CompatibilityAcknowledged(acknowledged);
        }

        /// <summary>
        /// Returns a new instance holding the same flag rather than this object.
        /// </summary>
        public CompatibilityAcknowledged ToCompatibilityAcknowledged()
        {
            return new CompatibilityAcknowledged(Acknowledged);
        }
    }

    public class PackageFileSelectedUIEvent : PubSubEvent<IdentifiableEventArgs<FirmwareInfoAndPath>>{}

    public class PackageSelectorStateChangedEvent : PubSubEvent<IdentifiableEventArgs<PackageSelectorStateChanged>> { }
    /// <summary>
    /// Read-only snapshot that pairs the selector model with its state and the trigger for the
    /// change.
    /// </summary>
    public class PackageSelectorStateChanged
    {
        private readonly IPackageSelectorModel _packageSelector;
        private readonly PackageSelectionState _state;
        /// <summary>
        /// Nullable, so a state change can be published without a trigger.
        /// </summary>
        private readonly PackageSelectionTrigger? _trigger;

        public PackageSelectorStateChanged(IPackageSelectorModel packageSelector, PackageSelectionState state, PackageSelectionTrigger? trigger)
        {
            _packageSelector = packageSelector;
            _state = state;
            _trigger = trigger;
        }

        public IPackageSelectorModel PackageSelector => _packageSelector;
        public PackageSelectionState State => _state;
        public PackageSelectionTrigger? Trigger => _trigger;
    }

    public class LoadingPackageAcceptedEvent : PubSubEvent<IdentifiableEventArgs<FirmwareInfoAndPath>>{};

    public class StartUploadingCommandRaisedUIEvent : PubSubEvent<IdentifiableEventArgs> { }
    #endregion Events

    public class FirmwareLoaderBootstrapperExtension : Microsoft.Practices.Prism.UnityExtensions.UnityBootstrapperExtension
    {
        protected override void Initialize()
        {
            base.Initialize();

            // RegisterType with no lifetime manager uses Unity's transient default, so each
            // resolve creates a new instance instead of sharing one.
            Container.RegisterType<IPackageSelectorModel, PackageSelectorModel>();
            Container.RegisterType<IPackageSelectorViewModel, PackageSelectorViewModel>();

            Container.RegisterType<IFirmwareMetadataViewModel, FirmwareMetadataViewModel>();
            Container.RegisterType<IPackageDetailsViewModel, PackageDetailsViewModel>();
            Container.RegisterType<IPackageSoftwareSetsViewModel, PackageSoftwareSetsViewModel>();
            Container.RegisterType<ICompatibilityInfoViewModel, CompatibilityInfoViewModel>();
            Container.RegisterType<IPackageFileSelectorViewModel, PackageFileSelectorViewModel>();
            Container.RegisterType<ISummaryTextsProvider, SummaryTextsProvider>();
            Container.RegisterType<ISummaryViewModel, SummaryViewModel>();
            Container.RegisterType<IUploadingProcessViewModel, UploadingProcessViewModel>();
        }
    }

    /// <summary>
    /// Read-only carrier for the outcome of an upload, sent as the payload of
    /// FirmwareUploadFinishedEvent.
    /// </summary>
    public class UploadingProcessResultDTO
    {
        private readonly UploadingProcessResult _result;
        private readonly string _firmwareVersion;
        private readonly string _backupFilePath;
        /// <summary>
        /// The constructor does not check its arguments, so the version and backup path may be null
        /// and readers should allow for that.
        /// </summary>
        public UploadingProcessResultDTO(UploadingProcessResult result, string firmwareVersion, string backupFilePath)
        {
            _result = result;
            _firmwareVersion = firmwareVersion;
            _backupFilePath = backupFilePath;
        }

        public string BackupFilePath => _backupFilePath;

        public string FirmwareVersion => _firmwareVersion;

        public UploadingProcessResult Result => _result;
    }
}
