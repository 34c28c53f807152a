/*
 * Holds one data-logger trigger configuration, filled either with defaults or from a
 * TriggerSettings source. Its values are set only by the constructors and the two CopyFrom
 * overloads, and Clone makes a default instance and then copies into it. Equality and the hash
 * code use the same nine properties, so equal models hash alike. Offline tells where values came
 * from: defaults keep it true, while copying from a TriggerSettings sets it false.
 */
using Core.Lib.BaseClass;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers
{
    public class TriggerSettingsModel : System.IEquatable<TriggerSettingsModel>, System.ICloneable
    {
        /// <summary>
        /// Empty() hands out this one shared reference, so a CopyFrom call on the result changes it
        /// for every caller.
        /// </summary>
        private static readonly TriggerSettingsModel EmptyModel = new TriggerSettingsModel();

        public TriggerSettingsModel()
        {
            LoggerID = 0u;
            Multiplier = 1u;
            Offline = true;
            Hysteresis = 0d;
            Level = 0d;
            Type = TriggerType.Disabled;
            TimeLevel = 0u;
            Variable = 0u;
            VariableType = 0u;
        }

        public TriggerSettingsModel(TriggerSettings properties)
        {
            // A null argument is skipped, which leaves every property at its type default
            // (Multiplier 0, Offline false), unlike the parameterless constructor.
            CopyFrom(properties);
        }

        public virtual double Hysteresis { get; private set; }

        public virtual double Level { get; private set; }

        public virtual uint LoggerID { get; private set; }

        public virtual uint Multiplier { get; private set; }

        public virtual bool Offline { get; private set; }

        public virtual uint TimeLevel { get; private set; }

        public virtual TriggerType Type { get; private set; }

        public virtual uint Variable { get; private set; }
        public virtual uint VariableType { get; private set; }

        public static TriggerSettingsModel Empty()
        {
            return EmptyModel;
        }

        public virtual object Clone()
        {
            var clone = new TriggerSettingsModel();
            clone.CopyFrom(this);
            return clone;
        }

        public virtual void CopyFrom(TriggerSettings properties)
        {
            if (properties != null)
            {
                Multiplier = properties.Multiplier;
                TimeLevel = properties.TimeLevel;
                Hysteresis = properties.Hysteresis;
                Level = properties.Level;
                LoggerID = properties.LoggerID;
                Type = properties.Type;
                VariableType = properties.VariableType;
                Variable = properties.Variable;
                // Set whatever the source holds, marking the model as loaded from settings.
                Offline = false;
            }
        }

        public virtual void CopyFrom(TriggerSettingsModel model)
        {
            if (model == null)
            {
                return;
            }

            Hysteresis = model.Hysteresis;
            Level = model.Level;
            LoggerID = model.LoggerID;
            Multiplier = model.Multiplier;
            // Unlike the TriggerSettings overload, Offline is kept from the source model.
            Offline = model.Offline;
            TimeLevel = model.TimeLevel;
            Type = model.Type;
            VariableType = model.VariableType;
            Variable = model.Variable;
        }

        public virtual bool Equals(TriggerSettingsModel model)
        {
            if (model == null)
            {
                return false;
            }

            // The doubles go through Equals rather than ==, so two NaN values count as equal,
            // which matches GetHashCode.
            return !(Multiplier != model.Multiplier
                     || TimeLevel != model.TimeLevel
                     || !Hysteresis.Equals(model.Hysteresis)
                     || !Level.Equals(model.Level)
                     || LoggerID != model.LoggerID
                     || Type != model.Type
                     || VariableType != model.VariableType
                     || Variable != model.Variable
                     || Offline != model.Offline);
        }

        public override bool Equals(object obj)
        {
            // A null or a non-model object casts to null and yields false.
            return Equals(obj as TriggerSettingsModel);
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing. With the default Multiplier of 1, the first step
            // is 17*23+1=392.
            unchecked
            {
                var result = 17;
                result = result * 23 + Multiplier.GetHashCode();
                result = result * 23 + TimeLevel.GetHashCode();
                result = result * 23 + Hysteresis.GetHashCode();
                result = result * 23 + Level.GetHashCode();
                result = result * 23 + LoggerID.GetHashCode();
                result = result * 23 + Type.GetHashCode();
                result = result * 23 + VariableType.GetHashCode();
                result = result * 23 + Variable.GetHashCode();
                result = result * 23 + Offline.GetHashCode();
                return result;
            }
        }
    }
}
