/*
 * Models one datalogger trigger for a property grid, where the attributes on each property set its
 * category, order, display name and editor. Each setter skips equal values, drops values its
 * validator rejects, and raises PropertyChanged when a value is stored. The Is…Browseable and
 * Is…Readonly methods derive each field's state from Type. Changing Type or Variable re-checks
 * Level against the minimum and maximum of the drive parameter that Variable names, and resets
 * Level when it no longer fits. The parent chain supplies the drive parameters, the UI service for
 * error messages and the logger.
 */
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Controls.Datalogger.Converters;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using System;
using DRAVEVIO.DriveStartup.Controls.DataLogger;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers.Signals;
using Core.Lib.Converters;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
    [TypeConverter(typeof(TriggerSettingsViewModelConverter))]
    public class TriggerSettingsViewModel : ITriggerSettingsViewModel
    {
        private readonly TriggerPropertiesModel _DataModel;
        private readonly ushort _TriggerIndex;
        private ParameterSignalDefinition _ParametersignalDefinition;
        private float _Hysteresis;
        private float _Level;
        private DataLoggerSettingsViewModel _Parent;
        private uint _TimeLevel;
        private ushort _TriggerId;
        private TriggerType _Type;
        private string _Variable;

        /// <summary>
        /// Creates a trigger without an explicit id, so TriggerId starts as ushort.MaxValue until
        /// it is assigned.
        /// </summary>
        public TriggerSettingsViewModel(ushort triggerIndex, DataLoggerSettingsViewModel parent)
            : this(ushort.MaxValue, triggerIndex, parent)
        {

        }

        public TriggerSettingsViewModel(ushort triggerId, ushort triggerIndex, DataLoggerSettingsViewModel parent)
        {

            // A fresh properties model; its AvailableTimeLevels count is the upper bound that
            // IsTimeLevelValid uses for TimeLevel.
            _DataModel = new TriggerPropertiesModel();

            // Starting as ON makes TimeLevel, Variable, Hysteresis and Level read-only until
            // another type is chosen.
            _Type = TriggerType.ON;//default
            // The constructor does not parse Variable, so VariableDefinition stays null until
            // Variable is set through its setter.
            _Variable = string.Empty;

            _TriggerId = triggerId;

            _TriggerIndex = triggerIndex;

            _Parent = parent;
        }

        #region ITriggerSettingsViewModel Members

        /// <summary>
        /// The empty default handler means RaisePropertyChanged has a target even when nobody has
        /// subscribed.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        [Browsable(false)]
        public virtual DataLoggerSettingsViewModel Parent => _Parent;

        [Browsable(false)]
        public virtual TriggerPropertiesModel Properties => _DataModel;

        [Browsable(false)]
        public virtual ushort TriggerId
        {
            get => _TriggerId;
            set
            {
                // Assigning the same id again raises no notification.
                if (_TriggerId == value)
                    return;

                _TriggerId = value;
                RaisePropertyChanged(nameof(TriggerId));
            }
        }

        public virtual void Dispose()
        {
           // Dropping the parent and all handlers releases the references this view model holds to
           // the settings tree and to its listeners.
           _Parent = null;
           PropertyChanged = null;
        }

        public override string ToString()
        {
            // Joins the display name with the translated text for the current Type.
            return Name + @" (" + TriggerTypeConverter.GetTranslation(Type);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// TriggerIndex counts from zero but is shown from one, so index 0 displays as the
        /// translated trigger name followed by 1.
        /// </summary>
        [Browsable(false)]
        public virtual string Name => $@"{Translator.Translate(MC.Core.TRIGGER_NAME)} {TriggerIndex + 1}";

        /// <summary>
        /// Trigger time level 
        /// </summary>
        [LocalizedCategory("Global.Triggers")]
        [ReadOnly(false)]
        [Browsable(true)]
        [PropertyOrder(1)]
        [LocalizedDisplayName("DS.DataLogger.Settings.TimeLevel")]
        [TypeConverter(typeof(TimeLevelConverter))]
        [Editor(typeof(TimeLevelEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual uint TimeLevel
        {
            get => _TimeLevel;
            set
            {
                if (_TimeLevel == value)
                    return;

                // TimeLevel is a position in AvailableTimeLevels. With four entries, 0–3 are
                // accepted and 4 is dropped without any notification. With an empty list every
                // value is dropped.
                if (!IsTimeLevelValid(value))
                    return;

                _TimeLevel = value;
                RaisePropertyChanged(nameof(TimeLevel));
            }
        }

        public virtual bool IsTimeLevelBrowseable()
        {
            return !IsTimeLevelReadonly();
        }

        public virtual bool IsTimeLevelReadonly()
        {
            // These four types take no time level, so the field is read-only and, through
            // IsTimeLevelBrowseable, hidden.
            return (Type == TriggerType.ON || Type == TriggerType.P2P || Type == TriggerType.OFF || Type == TriggerType.UserFired);
        }

        private bool IsTimeLevelValid(uint timeLevel)
        {

            if (timeLevel >= _DataModel.AvailableTimeLevels.Count)
                return false;

            return true;
        }

        /// <summary>
        /// Trigger state 
        /// </summary>
        [LocalizedCategory("Global.Triggers")]
        [ReadOnly(false)]
        [Browsable(true)]
        [PropertyOrder(0)]
        [LocalizedDisplayName("Global.Status")]
        [Editor(typeof(TriggerTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual TriggerType Type
        {
            get => _Type;
            set
            {
                if (_Type == value)
                    return;

                if (!IsTypeValid(value))
                    return;

                _Type = value;
                RaisePropertyChanged(nameof(Type));
                // An empty property name signals that all properties changed, so the grid re-reads
                // the browseable and read-only states that depend on Type.
                RaisePropertyChanged(string.Empty);
                // The new type may switch range checking on or off, so the current Level is
                // validated again.
                LevelUpdate();
            }
        }

        private bool IsTypeValid(TriggerType type)
        {
            // Every type is accepted.
            return true;
        }

        /// <summary>
        /// Trigger variable 
        /// </summary>
        [LocalizedCategory("Global.Triggers")]
        [ReadOnly(false)]
        [Browsable(true)]
        [PropertyOrder(2)]
        [LocalizedDisplayName("DS.DataLogger.Status.Variable")]
        [Editor(typeof(SignalDefinitionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string Variable
        {
            get { return _Variable; }
            set
            {
                // Ordinal comparison, so a change that only alters letter case still counts as a
                // new value.
                if (string.Equals(_Variable, value, StringComparison.Ordinal))
                    return;

                // A string that does not parse keeps the old Variable and definition;
                // IsVariableValid has already reported the error.
                if (!IsVariableValid(value))
                    return;

                _Variable = value;
                // The definition is refreshed before listeners are notified and before
                // LevelUpdate, because both the listeners and the Level range check read
                // VariableDefinition.
                ParsedVariableSignal();
                RaisePropertyChanged(nameof(Variable));
                LevelUpdate();
            }
        }

        [Browsable(false)]
        public virtual ParameterSignalDefinition VariableDefinition => _ParametersignalDefinition;

        [Browsable(false)]
        public virtual SignalTypes VariableType => SignalTypes.Parameter;

        public virtual bool IsVariableBrowseable()
        {
            return !IsVariableReadonly();
        }

        public virtual bool IsVariableReadonly()
        {
            if ((Type == TriggerType.ON) || (Type == TriggerType.P2P) || (Type == TriggerType.OFF) || (Type == TriggerType.UserFired))
                return true;

            return false;
        }

        private bool IsVariableValid(string variable)
        {
            ParameterSignalDefinition signalDefinition;
            // A null or empty string is allowed and needs no parsing.
            if (string.IsNullOrEmpty(variable))
                return true;

            if (ParameterSignalDefinition.TryParse(variable, out signalDefinition))
                return true;

            string message = Translator.Translate(MC.DataLogger.INVALID_PARAMETER);
            // The error appears only when a UI service can be reached through the parents;
            // otherwise the value is rejected without a message.
            var drivelogger = Parent?.Parent.UiService;
            if (drivelogger != null)
            {
                drivelogger.ShowError(message);
            }
            return false;
        }

        private void ParsedVariableSignal()
        {
            // When parsing fails the definition is set to null, so a previously parsed signal
            // cannot survive a change of Variable.
            if (!ParameterSignalDefinition.TryParse(Variable, out _ParametersignalDefinition))
                _ParametersignalDefinition = null; //destroy old def if not parsable
        }

        /// <summary>
        /// Trigger hysteresis
        /// </summary>
        [LocalizedCategory("Global.Triggers")]
        [ReadOnly(false)]
        [Browsable(true)]
        [PropertyOrder(3)]
        [LocalizedDisplayName("DS.DataLogger.TriggeredBy.Hysteresis")]
        public virtual float Hysteresis
        {
            get => _Hysteresis;
            set
            {
                // Exact float comparison, so any difference at all counts as a change.
                if (_Hysteresis == value)
                    return;

                if (!IsHysteresisValid(value))
                    return;

                _Hysteresis = value;

                // to update HysteresisHexadecimal
                RaisePropertyChanged(nameof(HysteresisHexadecimal));
                RaisePropertyChanged(nameof(Hysteresis));
            }
        }

        public virtual bool IsHysteresisBrowseable()
        {
            return !IsHysteresisReadonly();
        }

        public virtual bool IsHysteresisReadonly()
        {
            // For AndMaskPattern the numeric field is read-only, and the mask is shown as
            // hexadecimal through HysteresisHexadecimal instead.
            if ((Type == TriggerType.ON) || (Type == TriggerType.P2P) || (Type == TriggerType.OFF) || (Type == TriggerType.UserFired))
                return true;

            if (Type == TriggerType.AndMaskPattern)
                return true;

            return false;
        }

        private bool IsHysteresisValid(float hysteresis)
        {
            // Every hysteresis value is accepted.
            return true;
        }

        /// <summary>
        /// Truncates Hysteresis to an unsigned integer before formatting, so 5.7 is shown as the
        /// hex form of 5. The property has no setter, and the Hysteresis setter raises its change
        /// notification.
        /// </summary>
        [LocalizedCategory("Global.Triggers")]
        [PropertyOrder(4)]
        [Editor(typeof(HysteresisBitsEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        [ReadOnly(false)]
        [LocalizedDisplayName("DS.Datalogger.Mask")]
        public virtual string HysteresisHexadecimal => HexConverter.ToHex((uint)Hysteresis);

        public virtual bool IsHysteresisHexadecimalBrowseable()
        {
            return Type == TriggerType.AndMaskPattern;
        }

        /// <summary>
        /// Accepts only strings that HexConverter can read back into a uint.
        /// </summary>
        private bool IsHysteresisHexadecimalValid(string hexadecimal)
        {
            uint n;
            return HexConverter.TryParseFromHex(hexadecimal, out n);
        }

        /// <summary>
        /// Trigger level
        /// </summary>
        [LocalizedCategory("Global.Triggers")]
        [ReadOnly(false)]
        [Browsable(true)]
        [PropertyOrder(5)]
        [LocalizedDisplayName("DS.DataLogger.Settings.Level")]
        public virtual float Level
        {
            get => _Level;
            set
            {
                if (_Level == value)
                    return;

                if (!IsLevelValid(value))
                    return;

                _Level = value;

                // to update LevelHexadecimal
                RaisePropertyChanged(nameof(LevelHexadecimal));
                RaisePropertyChanged(nameof(Level));
            }
        }

        public virtual bool IsLevelBrowseable()
        {
            return !IsLevelReadonly();
        }

        public virtual bool IsLevelReadonly()
        {
            if ((Type == TriggerType.ON) || (Type == TriggerType.P2P) || (Type == TriggerType.OFF) || (Type == TriggerType.UserFired))
                return true;

            if (Type == TriggerType.AndMaskPattern)
                return true;

            return false;
        }

        private bool IsRawFaultOrAuxFaultTrigger()
        {
            // Without a parsed signal there is no parameter to read limits from, so no range check
            // is made.
            if (_ParametersignalDefinition == null)
                return false;

            if (Type == TriggerType.RisingEdge || Type == TriggerType.AuxFaultBit)
                return true;

            // Range checking applies only to RisingEdge, AuxFaultBit and AndMaskPattern.
            return Type == TriggerType.AndMaskPattern;
        }

        private bool IsLevelValid(float level)
        { 
            if (IsRawFaultOrAuxFaultTrigger())
            {
                try
                {
                        // Finds the drive parameter by the signal's group and index. Any missing
                        // link in the chain yields no parameter and therefore no limits.
                        var parameter = Parent?.Board?.Drive?.GetParameterSource()
                                                                ?.GetParameterViewModel(VariableDefinition.Group, VariableDefinition.Index)?.Parameter;
                        // Min and max count only when they implement IConvertible. Otherwise that
                        // bound is skipped, as when it is null.
                        double? min = (parameter?.Min as IConvertible)?.ToDouble(null);
                        double? max = (parameter?.Max as IConvertible)?.ToDouble(null);

                        // With min 0 and max 100, a level of 150 is rejected and -1 is rejected,
                        // while 100 is accepted because both bounds are inclusive.
                        if (min.HasValue && level < min.Value)
                            return false;

                        if (max.HasValue && level > max.Value)
                            return false;
                }
                catch (System.Exception e)
                {
                    // Exceptions during the lookup are logged and validation falls through to
                    // accepting the level.
                    Parent?.Parent?.LoggerManager?.LogError(e);
                }
            }

            return true;
        }

        private void LevelUpdate()
        {
            // The reset goes through the Level setter, which validates again. With limits 10–20
            // and Level 50, zero also fails, so Level stays at 50. If Level is already 0, the
            // equality check stops the reset.
            if (!IsLevelValid(Level))
            {
                Level = 0f;
            }
        }

        /// <summary>
        /// Like HysteresisHexadecimal, this truncates Level to an unsigned integer before
        /// formatting and has no setter of its own.
        /// </summary>
        [LocalizedCategory("Global.Triggers")]
        [PropertyOrder(6)]
        [Editor(typeof(LevelBitsEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        [ReadOnly(false)]
        [LocalizedDisplayName("DS.Datalogger.BitValues")]
        public virtual string LevelHexadecimal => HexConverter.ToHex((uint)Level);

        /// <summary>
        /// index of the trigger
        /// </summary>
        [Browsable(false)]
        public virtual ushort TriggerIndex => _TriggerIndex;

        /// <summary>
        /// Bit values are shown only for AndMaskPattern, the one type where the numeric Level is
        /// read-only but not hidden.
        /// </summary>
        public virtual bool IsLevelHexadecimalBrowseable()
        {
            return Type == TriggerType.AndMaskPattern;
        }

        /// <summary>
        /// Same hex check as for the hysteresis mask: the string is valid only if it parses into a
        /// uint.
        /// </summary>
        private bool IsLevelHexadecimalValid(string hexadecimal)
        {
            uint n;
            return HexConverter.TryParseFromHex(hexadecimal, out n);
        }

        #endregion
    }
}
