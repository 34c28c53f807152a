/*
 * Holds the settings of one data-logger trigger as properties that raise change notifications,
 * with attributes that control how a designer-style editor shows and edits them. The constructor
 * seeds every property from the nested defaults class, and the same constants feed the
 * DefaultValue attributes. Each setter returns early when the value is unchanged; otherwise it
 * stores the value and calls OnPropertyChanged with the property's name. The ordering constants
 * set the display sequence through PropertyOrder, and Clone returns a shallow copy.
 */
namespace DRAVEVIO.DriveStartup.Components.Configs
{
    using DRAVEVIO.Model.DataLogger;
    using System.ComponentModel;

    [System.Serializable]
    public class DataLoggerTriggerComponentConfig : IDataLoggerTriggerConfig, INotifyPropertyChanged, System.ICloneable
    {
        /// <summary>
        /// Starts with an empty delegate, so raising the event works with no subscribers, and
        /// removing every handler never leaves it null.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// These are constants rather than fields because attribute arguments must be compile-time
        /// constants.
        /// </summary>
        protected static class DataLoggerTriggerComponentConfigDefaults
        {
            public const float Hysteresis = 0;
            public const float Level = 0;
            public const uint TimeLevel = 0;
            public const ushort TriggerIndex = 0;
            public const global::Core.Lib.BaseClass.TriggerType Type = global::Core.Lib.BaseClass.TriggerType.AndMaskPattern;
            public const string Variable = "";
        }

        /// <summary>
        /// Type is shown first and TriggerIndex last, whatever order the properties are declared
        /// in.
        /// </summary>
        protected static class DataLoggerTriggerComponentConfigOrdering
        {
            public const int _0_Type = 0;
            public const int _1_TimeLevel = 1;
            public const int _2_Variable = 2;
            public const int _3_Hysteresis = 3;
            public const int _4_Level = 4;
            public const int _5_TriggerIndex = 5;
        }

        /// <summary>
        /// Assigns through the setters, so each one compares against the zero-initialised field.
        /// Hysteresis 0 equals 0 and raises nothing. Variable goes from null to "", which counts as
        /// a change, so it raises one notification during construction.
        /// </summary>
        public DataLoggerTriggerComponentConfig()
        {
            Hysteresis = DataLoggerTriggerComponentConfigDefaults.Hysteresis;
            Level = DataLoggerTriggerComponentConfigDefaults.Level;
            TimeLevel = DataLoggerTriggerComponentConfigDefaults.TimeLevel;
            TriggerIndex = DataLoggerTriggerComponentConfigDefaults.TriggerIndex;
            Type = DataLoggerTriggerComponentConfigDefaults.Type;
            Variable = DataLoggerTriggerComponentConfigDefaults.Variable;
        }

        private float hysteresis;
        [DefaultValue(DataLoggerTriggerComponentConfigDefaults.Hysteresis)]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataLoggerTriggerComponentConfigOrdering._3_Hysteresis)]
        public virtual float Hysteresis
        {
            get
            {
                return hysteresis;
            }
            set
            {
                // Floats are compared exactly, and NaN never equals itself, so setting NaN again
                // raises a notification every time.
                if (hysteresis == value)
                {
                    return;
                }
                hysteresis = value;
                OnPropertyChanged("Hysteresis");
            }
        }

        private float level;
        [DefaultValue(DataLoggerTriggerComponentConfigDefaults.Level)]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataLoggerTriggerComponentConfigOrdering._4_Level)]
        public virtual float Level
        {
            get
            {
                return level;
            }
            set
            {
                if (level == value)
                {
                    return;
                }
                level = value;
                OnPropertyChanged("Level");
            }
        }

        private uint timeLevel;
        [DefaultValue(DataLoggerTriggerComponentConfigDefaults.TimeLevel)]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataLoggerTriggerComponentConfigOrdering._1_TimeLevel)]
        public virtual uint TimeLevel
        {
            get
            {
                return timeLevel;
            }
            set
            {
                if (timeLevel == value)
                {
                    return;
                }
                timeLevel = value;
                OnPropertyChanged("TimeLevel");
            }
        }

        private ushort triggerIndex;
        [DefaultValue(DataLoggerTriggerComponentConfigDefaults.TriggerIndex)]
        [Browsable(false)]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataLoggerTriggerComponentConfigOrdering._5_TriggerIndex)]
        public virtual ushort TriggerIndex
        {
            get
            {
                return triggerIndex;
            }
            set
            {
                if (triggerIndex == value)
                {
                    return;
                }
                triggerIndex = value;
                OnPropertyChanged("TriggerIndex");

            }
        }

        private global::Core.Lib.BaseClass.TriggerType type;
        [DefaultValue(DataLoggerTriggerComponentConfigDefaults.Type)]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataLoggerTriggerComponentConfigOrdering._0_Type)]
        [Editor(typeof(DRAVEVIO.DriveStartup.Controls.DataLogger.TriggerTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(DRAVEVIO.DriveStartup.Controls.Datalogger.Converters.TriggerTypeConverter))]
        [Browsable(true)]
        public virtual global::Core.Lib.BaseClass.TriggerType Type
        {
            get
            {
                return type;
            }
            set
            {
                if (type == value)
                {
                    return;
                }
                type = value;
                OnPropertyChanged("Type");
            }
        }

        private string variable;
        [DefaultValue(DataLoggerTriggerComponentConfigDefaults.Variable)]
        [TypeConverter(typeof(DRAVEVIO.DriveStartup.Controls.DataLogger.Converters.SignalDefinitionConverter))]
        [DRAVEVIO.DriveStartup.Utils.PropertyOrder(DataLoggerTriggerComponentConfigOrdering._2_Variable)]
        public virtual string Variable
        {
            get
            {
                return variable;
            }
            set
            {
                // The ordinal comparison treats null and "" as different values.
                if (string.Equals(variable, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                variable = value;
                OnPropertyChanged("Variable");

                }
        }

        /// <summary>
        /// MemberwiseClone also copies the PropertyChanged delegate, so the original's subscribers
        /// also receive the clone's notifications, with the clone as sender.
        /// </summary>
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }

        public override string ToString()
        {
           // Shows the index one-based, so index 0 appears as number 1. The ushort is promoted to
           // int before adding, so 65535 shows as 65536 instead of wrapping.
           return $"{ DRAVEVIO.DriveStartup.ResourcesLib.Languages.Translator.Translate("Triggers_TriggerNo") } { TriggerIndex + 1 }";
    }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local first means a handler removed between the check and the
            // call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
