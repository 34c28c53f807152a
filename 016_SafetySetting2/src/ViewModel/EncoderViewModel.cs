/*
 * Holds the settings of an encoder card as bindable properties: five limited numeric values and
 * seven selection collections, each tagged with a Parameter attribute that carries two numbers.
 * Each property's private setter returns early on an equal value. Otherwise it passes the new
 * model, a change handler and the property name to SetField, then raises a property-change
 * notification. The handler depends on the model type: numeric models get
 * OnLimitedValueModelValuePropertyChanged and collections get
 * OnCollectionModelSelectedPropertyChanged. Dispose releases all twelve fields with the same
 * handler their setters use, nulls them and then calls base.Dispose.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using SafetySetting2.Interfaces;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Attributes;
using SafetySetting2.View;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Class of ViewModel for Encoder Card.
    /// </summary>
    internal class EncoderViewModel : CardViewModel<EncoderCardView>
    {
        #region Fields

        /// <summary>
        /// Backing fields for the twelve properties below; they are written through SetField in the
        /// setters and released in Dispose, so any new field needs an entry in both places.
        /// </summary>
        private LimitedValueModel<ushort> m_acceptedPulseFrequencyOfEncoder;
        private LimitedValueModel<int> m_adapter1Location;
        private CollectionModel m_adapter1Type;
        private CollectionModel m_encoder1Source;
        private CollectionModel m_encoder1Type;
        private LimitedValueModel<double> m_encSpeedCrossCompTolerance;
        private CollectionModel m_fse3X;
        private CollectionModel m_fseDiagnosticFailure;
        private LimitedValueModel<int> m_gearNumeratorEncoder1;
        private CollectionModel m_numbersOfEncoders;
        private LimitedValueModel<ushort> m_pulsesRevolution;
        private CollectionModel m_safePulseEncoder;

        #endregion

        #region View model properties

        /// <summary>
        /// The Parameter attribute pairs this property with two numbers; the numeric limited models
        /// here use ushort, int or double as their value type.
        /// </summary>
        [Parameter(92, 17)]
        public LimitedValueModel<ushort> AcceptedPulseFrequencyOfEncoder
        {
            get => m_acceptedPulseFrequencyOfEncoder;
            private set
            {
                // The comparison uses ==, so assigning a value that compares equal leaves the
                // field, its handler and any listeners untouched, and no notification is raised.
                if (AcceptedPulseFrequencyOfEncoder == value)
                    return;

                // The handler passed here must match the one passed for this field in Dispose, or
                // the handler given to SetField and the one given to DisposeField will differ.
                SetField(ref m_acceptedPulseFrequencyOfEncoder, value,
                         OnLimitedValueModelValuePropertyChanged, nameof(AcceptedPulseFrequencyOfEncoder));
                // Raised after SetField, so listeners that read the property already see the new
                // model.
                OnPropertyChanged(nameof(AcceptedPulseFrequencyOfEncoder));
            }
        }

        /// <summary>
        /// Like the other numeric models, this one is paired with
        /// OnLimitedValueModelValuePropertyChanged both here and in Dispose.
        /// </summary>
        [Parameter(91, 12)]
        public LimitedValueModel<int> Adapter1Location
        {
            get => m_adapter1Location;
            private set
            {
                if (Adapter1Location == value)
                    return;

                SetField(ref m_adapter1Location, value,
                         OnLimitedValueModelValuePropertyChanged, nameof(Adapter1Location));
                OnPropertyChanged(nameof(Adapter1Location));
            }
        }

        /// <summary>
        /// Selection properties such as this one use CollectionModel and are paired with
        /// OnCollectionModelSelectedPropertyChanged in the setter and in Dispose.
        /// </summary>
        [Parameter(91, 11)]
        public CollectionModel Adapter1Type
        {
            get => m_adapter1Type;
            private set
            {
                // This setter compares the backing field, and others compare the property; both
                // read the same field through the getter, so they behave the same.
                if (m_adapter1Type == value)
                    return;

                SetField(ref m_adapter1Type, value, OnCollectionModelSelectedPropertyChanged,
                         nameof(Adapter1Type));
                OnPropertyChanged(nameof(Adapter1Type));
            }
        }

        /// <summary>
        /// Fixed identifier returned for every instance; it is the same text as the name of the
        /// view type given to the generic base.
        /// </summary>
        public override string AutomationId => "EncoderCardView";

        [Parameter(92, 2)]
        public CollectionModel Encoder1Source
        {
            get => m_encoder1Source;
            private set
            {
                if (m_encoder1Source == value)
                    return;

                SetField(ref m_encoder1Source, value, OnCollectionModelSelectedPropertyChanged,
                         nameof(Encoder1Source));
                OnPropertyChanged(nameof(Encoder1Source));
            }
        }

        [Parameter(92, 1)]
        public CollectionModel Encoder1Type
        {
            get => m_encoder1Type;
            private set
            {
                if (m_encoder1Type == value)
                    return;

                SetField(ref m_encoder1Type, value, OnCollectionModelSelectedPropertyChanged,
                         nameof(Encoder1Type));
                OnPropertyChanged(nameof(Encoder1Type));
            }
        }

        /// <summary>
        /// The only property here backed by a double-valued limited model.
        /// </summary>
        [Parameter(89, 14)]
        public LimitedValueModel<double> EncSpeedCrossCompTolerance
        {
            get => m_encSpeedCrossCompTolerance;
            private set
            {
                if (EncSpeedCrossCompTolerance == value)
                    return;

                SetField(ref m_encSpeedCrossCompTolerance, value,
                         OnLimitedValueModelValuePropertyChanged, nameof(EncSpeedCrossCompTolerance));
                OnPropertyChanged(nameof(EncSpeedCrossCompTolerance));
            }
        }

        /// <summary>
        /// Unlike most properties here, this one and NumbersOfEncoders carry 200 as the first
        /// attribute number.
        /// </summary>
        [Parameter(200, 231)]
        public CollectionModel Fse3X
        {
            get => m_fse3X;
            private set
            {
                if (m_fse3X == value)
                    return;

                SetField(ref m_fse3X, value, OnCollectionModelSelectedPropertyChanged,
                         nameof(Fse3X));
                OnPropertyChanged(nameof(Fse3X));
            }
        }

        [Parameter(89, 11)]
        public CollectionModel FseDiagnosticFailure
        {
            get => m_fseDiagnosticFailure;
            private set
            {
                // Equal values return here, so the notifications below fire only when the model
                // actually changes.
                if (FseDiagnosticFailure == value)
                    return;

                SetField(ref m_fseDiagnosticFailure, value, OnCollectionModelSelectedPropertyChanged,
                         nameof(FseDiagnosticFailure));
                OnPropertyChanged(nameof(FseDiagnosticFailure));
            }
        }

        [Parameter(89, 41)]
        public LimitedValueModel<int> GearNumeratorEncoder1
        {
            get => m_gearNumeratorEncoder1;
            private set
            {
                if (GearNumeratorEncoder1 == value)
                    return;

                SetField(ref m_gearNumeratorEncoder1, value,
                         OnLimitedValueModelValuePropertyChanged, nameof(GearNumeratorEncoder1));
                OnPropertyChanged(nameof(GearNumeratorEncoder1));
            }
        }

        /// <summary>
        /// A selection collection, released in Dispose with the collection handler like the other
        /// six.
        /// </summary>
        [Parameter(200, 232)]
        public CollectionModel NumbersOfEncoders
        {
            get => m_numbersOfEncoders;
            private set
            {
                if (m_numbersOfEncoders == value)
                    return;

                SetField(ref m_numbersOfEncoders, value, OnCollectionModelSelectedPropertyChanged,
                         nameof(NumbersOfEncoders));
                OnPropertyChanged(nameof(NumbersOfEncoders));
            }
        }

        [Parameter(92, 10)]
        public LimitedValueModel<ushort> PulsesRevolution
        {
            get => m_pulsesRevolution;
            private set
            {
                if (PulsesRevolution == value)
                    return;

                SetField(ref m_pulsesRevolution, value,
                         OnLimitedValueModelValuePropertyChanged, nameof(PulsesRevolution));
                OnPropertyChanged(nameof(PulsesRevolution));
            }
        }

        [Parameter(89, 1)]
        public CollectionModel SafePulseEncoder
        {
            get => m_safePulseEncoder;
            private set
            {
                // Last of the twelve properties; each follows the same compare, SetField, notify
                // order.
                if (SafePulseEncoder == value)
                    return;

                SetField(ref m_safePulseEncoder, value, OnCollectionModelSelectedPropertyChanged,
                         nameof(SafePulseEncoder));
                OnPropertyChanged(nameof(SafePulseEncoder));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates new ViewModel of EncoderCard.
        /// </summary>
        public EncoderViewModel(IUnityContainer container, ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases the resources.
        /// </summary>
        public override void Dispose()
        {
            // Numeric models are released first, each with the handler its setter passed to
            // SetField; all five limited models are handled before the seven collections.
            DisposeField(ref m_adapter1Location, OnLimitedValueModelValuePropertyChanged);
            // Assigned null after DisposeField so the field is null whatever DisposeField did with
            // its ref argument, and a later read of the property returns null instead of a
            // released model.
            m_adapter1Location = null;
            DisposeField(ref m_gearNumeratorEncoder1, OnLimitedValueModelValuePropertyChanged);
            m_gearNumeratorEncoder1 = null;
            DisposeField(ref m_encSpeedCrossCompTolerance, OnLimitedValueModelValuePropertyChanged);
            m_encSpeedCrossCompTolerance = null;
            DisposeField(ref m_acceptedPulseFrequencyOfEncoder, OnLimitedValueModelValuePropertyChanged);
            m_acceptedPulseFrequencyOfEncoder = null;
            DisposeField(ref m_pulsesRevolution, OnLimitedValueModelValuePropertyChanged);
            m_pulsesRevolution = null;
            // Collection models are released with the selection handler, matching what their
            // setters registered.
            DisposeField(ref m_fseDiagnosticFailure, OnCollectionModelSelectedPropertyChanged);
            m_fseDiagnosticFailure = null;
            DisposeField(ref m_safePulseEncoder, OnCollectionModelSelectedPropertyChanged);
            m_safePulseEncoder = null;
            DisposeField(ref m_fse3X, OnCollectionModelSelectedPropertyChanged);
            m_fse3X = null;
            DisposeField(ref m_encoder1Type, OnCollectionModelSelectedPropertyChanged);
            m_encoder1Type = null;
            DisposeField(ref m_adapter1Type, OnCollectionModelSelectedPropertyChanged);
            m_adapter1Type = null;
            DisposeField(ref m_encoder1Source, OnCollectionModelSelectedPropertyChanged);
            m_encoder1Source = null;
            DisposeField(ref m_numbersOfEncoders, OnCollectionModelSelectedPropertyChanged);
            // The twelfth and last field; after this line every backing field declared above is
            // null.
            m_numbersOfEncoders = null;

            // The base class is disposed only after every field of this class has been released.
            base.Dispose();
        }

        #endregion
    }
}
