/*
 * Exposes the general-settings parameters to the card's view as five selectable collection models
 * and seven bounded unsigned values. Each value sits in a field and is replaced through a setter
 * that hands SetField a change handler for its kind and then announces the change. Three bounded
 * values also get nullable wrappers that read uint.MaxValue as "no value". After a model load or
 * reset, the zero-speed-with-encoder value is made read-only or editable from two safety
 * parameters looked up through GetParameter. Dispose releases every field with the same handler it
 * was set with.
 */
using SafetySetting2.Models;
using SafetySetting2.View;
using SafetySetting2.ViewModel.Attributes;
using System.Runtime.CompilerServices;
using System.Windows;

namespace SafetySetting2.ViewModel
{
    /// <summary>
    /// Binds to GeneralSettingsCardView through the CardViewModel base, which supplies SetField,
    /// DisposeField, GetParameter, IsParameterSetTo and the load and reset hooks overridden below.
    /// </summary>
    internal class GeneralSettingsCardViewModel : CardViewModel<GeneralSettingsCardView>
    {
        /// <summary>
        /// Passes both dependencies straight to the base; every model field stays null until its
        /// setter assigns it.
        /// </summary>
        public GeneralSettingsCardViewModel(Unity.IUnityContainer container, SafetySetting2.Interfaces.ISafetySettingsViewModel safetySettingsViewModel)
            : base(container, safetySettingsViewModel)
        {
        }

        #region Fields

        /// <summary>
        /// Each field holds the model instance currently bound; Dispose nulls every one, after
        /// which the plain getters return null.
        /// </summary>
        private CollectionModel _acknowledgementButtonInput;

        private LimitedValueModel<uint> _monitoringStartDelay;
        private LimitedValueModel<uint> _motorNominalFrequency;
        private LimitedValueModel<uint> _motorNominalSpeed;
        private CollectionModel _powerAcknowledgement;
        private CollectionModel _stopCompletedOutput;
        private CollectionModel _torqueOffIndicationExternalRequest;
        private CollectionModel _torqueOffIndicationSafetyLimit;
        private LimitedValueModel<uint> _transientMuteTime;
        private LimitedValueModel<uint> _zeroSpeedDelayTime;
        private LimitedValueModel<uint> _zeroSpeedWithEncoder;
        private LimitedValueModel<uint> _zeroSpeedWithoutEncoder;

        #endregion Fields

        #region Properties

        /// <summary>
        /// The Parameter attribute pairs this property with Module.General and a parameter
        /// identifier. Collection setters are public, unlike the private setters of the bounded
        /// values.
        /// </summary>
        [Parameter(Module.General, CatiaParameter.AckButtonInput)]
        public CollectionModel AcknowledgementButtonInput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _acknowledgementButtonInput;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Skips repeated assignment of the current instance, so SetField and the
                // notification run only for a real replacement.
                if (value != _acknowledgementButtonInput)
                {
                    // SetField takes the field by reference together with the collection handler;
                    // Dispose later passes the same handler to DisposeField for this field.
                    SetField(ref _acknowledgementButtonInput, value, OnCollectionModelSelectedPropertyChanged);
                    OnPropertyChanged(nameof(AcknowledgementButtonInput));
                }
            }
        }

        public override string AutomationId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => "@TAB_GENERAL_SETTINGS";
        }

        /// <summary>
        /// True only when IsZeroTestRequired holds and the encoder model reports itself visible.
        /// The test runs first, so the model is not touched when it fails, but once it passes a
        /// null field makes the read throw.
        /// </summary>
        public bool IsZeroSpeedWithEncoderVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!IsZeroTestRequired()) return false;

                return ZeroSpeedWithEncoder.IsVisible;
            }
        }

        [Parameter(Module.General, CatiaParameter.MonitoringStartDelay)]
        public LimitedValueModel<uint> MonitoringStartDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _monitoringStartDelay;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                // Only this class can replace the bounded models, since these setters are private.
                if (_monitoringStartDelay == value)
                    return;

                // Uses the bounded-value handler, not the collection one; Dispose pairs each field
                // with the handler of its own kind.
                SetField(ref _monitoringStartDelay, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(MonitoringStartDelay));
            }
        }

        [Parameter(Module.General, CatiaParameter.SrmMotorNominalFrequency)]
        public LimitedValueModel<uint> MotorNominalFrequency
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _motorNominalFrequency;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_motorNominalFrequency == value)
                    return;

                SetField(ref _motorNominalFrequency, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(MotorNominalFrequency));
            }
        }

        [Parameter(Module.General, CatiaParameter.SrmMotorNominalSpeed)]
        public LimitedValueModel<uint> MotorNominalSpeed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _motorNominalSpeed;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_motorNominalSpeed == value)
                    return;

                SetField(ref _motorNominalSpeed, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(MotorNominalSpeed));
            }
        }

        [Parameter(Module.General, CatiaParameter.AckLogicPowerOn)]
        public CollectionModel PowerAcknowledgement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _powerAcknowledgement;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _powerAcknowledgement)
                {
                    SetField(ref _powerAcknowledgement, value, OnCollectionModelSelectedPropertyChanged);
                    OnPropertyChanged(nameof(PowerAcknowledgement));
                }
            }
        }

        [Parameter(Module.General, CatiaParameter.StopCompletedOut)]
        public CollectionModel StopCompletedOutput
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _stopCompletedOutput;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _stopCompletedOutput)
                {
                    SetField(ref _stopCompletedOutput, value, OnCollectionModelSelectedPropertyChanged);
                    OnPropertyChanged(nameof(StopCompletedOutput));
                }
            }
        }

        [Parameter(Module.General, CatiaParameter.TorqueOffIndExtReq)]
        public CollectionModel TorqueOffIndicationExternalRequest
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _torqueOffIndicationExternalRequest;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _torqueOffIndicationExternalRequest)
                {
                    SetField(ref _torqueOffIndicationExternalRequest, value, OnCollectionModelSelectedPropertyChanged);
                    OnPropertyChanged(nameof(TorqueOffIndicationExternalRequest));
                }
            }
        }

        [Parameter(Module.General, CatiaParameter.TorqueOffIndSafetyLimit)]
        public CollectionModel TorqueOffIndicationSafetyLimit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _torqueOffIndicationSafetyLimit;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _torqueOffIndicationSafetyLimit)
                {
                    SetField(ref _torqueOffIndicationSafetyLimit, value, OnCollectionModelSelectedPropertyChanged);
                    OnPropertyChanged(nameof(TorqueOffIndicationSafetyLimit));
                }
            }
        }

        [Parameter(Module.General, CatiaParameter.TransientMuteTime)]
        public LimitedValueModel<uint> TransientMuteTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _transientMuteTime;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_transientMuteTime == value)
                    return;

                SetField(ref _transientMuteTime, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(TransientMuteTime));
            }
        }

        /// <summary>
        /// Nullable view of TransientMuteTime for binding: a stored 250 reads as 250, while a
        /// stored 4294967295 (uint.MaxValue) reads as null.
        /// </summary>
        public uint? TransientMuteTimeValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A model that is not assigned also reads as null, so this wrapper tolerates the
                // field being null, for example after Dispose.
                if (_transientMuteTime == null || _transientMuteTime.Value == uint.MaxValue)
                    return null;
                return _transientMuteTime?.Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Compares against the nullable reading, not the raw model value. Assigning
                // 4294967295 while the model already holds it passes this check, because null
                // differs from a boxed 4294967295, and the getter still reports null afterwards.
                if (Equals(TransientMuteTimeValue, value))
                    return;

                // Null is stored as uint.MaxValue. When the model field is null neither branch
                // writes anything, yet the notification below is still raised.
                if (value.HasValue && _transientMuteTime != null)
                    _transientMuteTime.Value = value.Value;
                else if (_transientMuteTime != null)
                    _transientMuteTime.Value = uint.MaxValue;
                OnPropertyChanged(nameof(TransientMuteTimeValue));
            }
        }

        [Parameter(Module.General, CatiaParameter.ZeroSpeedDelayTime)]
        public LimitedValueModel<uint> ZeroSpeedDelayTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _zeroSpeedDelayTime;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_zeroSpeedDelayTime == value)
                    return;

                SetField(ref _zeroSpeedDelayTime, value, OnLimitedValueModelValuePropertyChanged);
                OnPropertyChanged(nameof(ZeroSpeedDelayTime));
            }
        }

        [Parameter(Module.General, CatiaParameter.ZeroSpeedWithEncoder)]
        public LimitedValueModel<uint> ZeroSpeedWithEncoder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _zeroSpeedWithEncoder;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_zeroSpeedWithEncoder == value)
                    return;

                SetField(ref _zeroSpeedWithEncoder, value, OnLimitedValueModelValuePropertyChanged);
                // Besides its own name, announces the visibility flag and the nullable wrapper,
                // since both read this model and would otherwise show stale values.
                OnPropertyChanged(nameof(IsZeroSpeedWithEncoderVisible));
                OnPropertyChanged(nameof(ZeroSpeedWithEncoderValue));
                OnPropertyChanged(nameof(ZeroSpeedWithEncoder));
            }
        }

        /// <summary>
        /// Same uint.MaxValue-as-null mapping as TransientMuteTimeValue, but without a null check,
        /// so ZeroSpeedWithEncoder must be assigned before this is read or written.
        /// </summary>
        public uint? ZeroSpeedWithEncoderValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (ZeroSpeedWithEncoder.Value == uint.MaxValue)
                    return null;
                return ZeroSpeedWithEncoder.Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(ZeroSpeedWithEncoderValue, value))
                    return;

                // Writes into the existing model instance rather than replacing it. Only the
                // wrapper's name is announced here, not IsZeroSpeedWithEncoderVisible.
                if (value.HasValue)
                    ZeroSpeedWithEncoder.Value = value.Value;
                else
                    ZeroSpeedWithEncoder.Value = uint.MaxValue;
                OnPropertyChanged(nameof(ZeroSpeedWithEncoderValue));
            }
        }

        [Parameter(Module.General, CatiaParameter.ZeroSpeedWithoutEncoder)]
        public LimitedValueModel<uint> ZeroSpeedWithoutEncoder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _zeroSpeedWithoutEncoder;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                if (_zeroSpeedWithoutEncoder == value)
                    return;

                SetField(ref _zeroSpeedWithoutEncoder, value, OnLimitedValueModelValuePropertyChanged);
                // Also announces the nullable wrapper because it reads this model; this value has
                // no visibility flag.
                OnPropertyChanged(nameof(ZeroSpeedWithoutEncoderValue));
                OnPropertyChanged(nameof(ZeroSpeedWithoutEncoder));
            }
        }

        /// <summary>
        /// Mirror of ZeroSpeedWithEncoderValue for the without-encoder model: null is written as
        /// uint.MaxValue and read back as null, and the model must be assigned.
        /// </summary>
        public uint? ZeroSpeedWithoutEncoderValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (ZeroSpeedWithoutEncoder.Value == uint.MaxValue)
                    return null;
                return ZeroSpeedWithoutEncoder.Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(ZeroSpeedWithoutEncoderValue, value))
                    return;

                if (value.HasValue)
                    ZeroSpeedWithoutEncoder.Value = value.Value;
                else
                    ZeroSpeedWithoutEncoder.Value = uint.MaxValue;
                OnPropertyChanged(nameof(ZeroSpeedWithoutEncoderValue));
            }
        }
        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            // Each DisposeField call gets the handler that SetField received for that field, and
            // the field is then nulled.
            DisposeField(ref _powerAcknowledgement, OnCollectionModelSelectedPropertyChanged);
            _powerAcknowledgement = null;
            DisposeField(ref _acknowledgementButtonInput, OnCollectionModelSelectedPropertyChanged);
            _acknowledgementButtonInput = null;
            DisposeField(ref _torqueOffIndicationExternalRequest, OnCollectionModelSelectedPropertyChanged);
            _torqueOffIndicationExternalRequest = null;
            DisposeField(ref _torqueOffIndicationSafetyLimit, OnCollectionModelSelectedPropertyChanged);
            _torqueOffIndicationSafetyLimit = null;
            DisposeField(ref _stopCompletedOutput, OnCollectionModelSelectedPropertyChanged);
            _stopCompletedOutput = null;
            DisposeField(ref _zeroSpeedWithEncoder, OnLimitedValueModelValuePropertyChanged);
            _zeroSpeedWithEncoder = null;
            DisposeField(ref _zeroSpeedWithoutEncoder, OnLimitedValueModelValuePropertyChanged);
            _zeroSpeedWithoutEncoder = null;
            DisposeField(ref _transientMuteTime, OnLimitedValueModelValuePropertyChanged);
            _transientMuteTime = null;
            DisposeField(ref _monitoringStartDelay, OnLimitedValueModelValuePropertyChanged);
            _monitoringStartDelay = null;
            DisposeField(ref _zeroSpeedDelayTime, OnLimitedValueModelValuePropertyChanged);
            _zeroSpeedDelayTime = null;
            DisposeField(ref _motorNominalSpeed, OnLimitedValueModelValuePropertyChanged);
            _motorNominalSpeed = null;
            DisposeField(ref _motorNominalFrequency, OnLimitedValueModelValuePropertyChanged);
            _motorNominalFrequency = null;

            // The base runs last, after every model owned here has been released.
            base.Dispose();
        }

        /// <inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void AfterModelLoad()
        {
            // Recomputes the read-only flag from the current safety parameters, so the encoder
            // value is editable only while the zero test is required.
            ZeroSpeedWithEncoder.IsReadOnly = !IsZeroTestRequired();
            // The wrappers and the visibility flag have no field of their own; bindings otherwise
            // hear of them only through their own setters or a model replacement, so a load
            // re-announces them here.
            OnPropertyChanged(nameof(TransientMuteTimeValue));
            OnPropertyChanged(nameof(ZeroSpeedWithEncoderValue));
            OnPropertyChanged(nameof(ZeroSpeedWithoutEncoderValue));
            OnPropertyChanged(nameof(IsZeroSpeedWithEncoderVisible));
        }

        /// <inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void AfterResetModel()
        {
            // A reset applies the same read-only rule as a load, then hands on to the base reset.
            // Unlike AfterModelLoad, it raises no wrapper notifications itself.
            ZeroSpeedWithEncoder.IsReadOnly = !IsZeroTestRequired();
            base.AfterResetModel();
        }

        /// <inheritdoc/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string Validate(string propertyName)
        {
            // Only five bounded values delegate to their model's own Validate; any other name,
            // including both motor nominal values and every collection property, gets
            // string.Empty.
            if (propertyName == nameof(ZeroSpeedDelayTime))
                return ZeroSpeedDelayTime.Validate();

            if (propertyName == nameof(MonitoringStartDelay))
                return MonitoringStartDelay.Validate();

            if (propertyName == nameof(ZeroSpeedWithoutEncoder))
                return ZeroSpeedWithoutEncoder.Validate();

            if (propertyName == nameof(TransientMuteTime))
                return TransientMuteTime.Validate();

            if (propertyName == nameof(ZeroSpeedWithEncoder))
                return ZeroSpeedWithEncoder.Validate();

            return string.Empty;
        }

        /// <summary>
        /// True only when both lookups return a SafetyParameter and neither is set to 0. A lookup
        /// that yields null or another type counts the same as a zero setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsZeroTestRequired()
        {
            // The is-not pattern short-circuits the OR, so IsParameterSetTo runs only on a
            // parameter that was actually found.
            if 
                (
                  GetParameter(200, 233) is not SafetyParameter qualityStopSrmId104_233 || 
                  IsParameterSetTo(qualityStopSrmId104_233, 0)
                )
            {
                return false;
            }

            // The second parameter is checked only after the first passes; since both must pass,
            // this order does not change the result.
            if
              (
                GetParameter(89, 1) is not SafetyParameter qualityStopSrmId59_1 ||
                IsParameterSetTo(qualityStopSrmId59_1, 0)
              )
            {
                return false;
            }

            return true;
        }
        #endregion Methods
    }

}
