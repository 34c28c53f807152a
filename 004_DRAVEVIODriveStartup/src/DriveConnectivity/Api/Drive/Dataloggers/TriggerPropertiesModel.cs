/*
 * Holds a datalogger trigger's capabilities: acceptable dataloggers, time levels, trigger types
 * and an offline flag. The parameterless constructor fills offline defaults, and the CopyFrom
 * overloads replace all four values from drive-supplied properties or from another model. Copies
 * go into new lists, so later changes to a source list don't reach this model. Equality and
 * hashing compare the three lists in order, plus the flag.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Lib.BaseClass;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers
{
    /// <summary>
    /// Model class to contain properties for a datalogger's trigger which varies
    /// from driver to driver.
    /// </summary>
    public class TriggerPropertiesModel : System.IEquatable<TriggerPropertiesModel>, System.ICloneable
    {
        /// <summary>
        /// A single instance built once by the static constructor; every caller of Empty receives
        /// this same object.
        /// </summary>
        private static readonly TriggerPropertiesModel _empty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TriggerPropertiesModel()
        {
            _empty = new TriggerPropertiesModel();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TriggerPropertiesModel()
        {
            // Without drive data the model is offline and offers every enum value as trigger and
            // datalogger type.
            this.Offline = true;
            this.AvailableTimeLevels = new List<uint>() { 1000, 2000 };

            // Enum.GetValues lists each declared TriggerType value, so adding a member to the enum
            // widens this default.
            this.AvailableTriggers = new List<TriggerType>(System.Enum.GetValues(typeof(TriggerType)).Cast<TriggerType>());
            this.AcceptableDataloggers = new List<DataloggerType>(System.Enum.GetValues(typeof(DataloggerType)).Cast<DataloggerType>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TriggerPropertiesModel(TriggerProperties properties)
        {
            // If properties is null, CopyFrom returns at once, leaving all three lists null and
            // Offline at its default of false.
            this.CopyFrom(properties);
        }

        /// <summary>
        /// Returns available dataloggers to which one may assign this trigger.
        /// </summary>
        public virtual List<DataloggerType> AcceptableDataloggers { get; private set; }

        /// <summary>
        /// Returns acceptable time levels supported by the drive.
        /// </summary>
        public virtual List<uint> AvailableTimeLevels { get; private set; }

        /// <summary>
        /// Returns available triggers supported by the drive.
        /// </summary>
        public virtual List<TriggerType> AvailableTriggers { get; private set; }

        /// <summary>
        /// True if the controller model was created by an offline drive.
        /// </summary>
        public virtual bool Offline { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TriggerPropertiesModel Empty()
        {
            return _empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual object Clone()
        {
            // The defaults set by the constructor are all overwritten by CopyFrom, since this is
            // never null.
            var clone = new TriggerPropertiesModel();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// Copies current properties loaded into this model.
        /// </summary>
        /// <param name="properties">Source object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void CopyFrom(TriggerProperties properties)
        {
            if (properties == null)
            {
                return;
            }

            // Each list is copied into a new List, and the model is then marked as not offline.
            this.AcceptableDataloggers = new List<DataloggerType>(properties.DataloggerTypes);
            this.AvailableTimeLevels = new List<uint>(properties.TimeLevels);
            this.AvailableTriggers = new List<TriggerType>(properties.TriggerTypes);
            this.Offline = false;
        }

        /// <summary>
        /// Copies current properties loaded into this model.
        /// </summary>
        /// <param name="model">Source object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void CopyFrom(TriggerPropertiesModel model)
        {
            if (model == null)
            {
                return;
            }

            // Copies the source's lists rather than sharing them, and keeps its Offline value
            // instead of forcing false.
            this.AcceptableDataloggers = new List<DataloggerType>(model.AcceptableDataloggers);
            this.AvailableTimeLevels = new List<uint>(model.AvailableTimeLevels);
            this.AvailableTriggers = new List<TriggerType>(model.AvailableTriggers);
            this.Offline = model.Offline;
        }

        /// <summary>
        /// Equals model values.
        /// </summary>
        /// <param name="model">Source object.</param>
        /// <returns>True if model matches this object.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool Equals(TriggerPropertiesModel model)
        {
            if (model == null)
            {
                return false;
            }

            // The lists must match element by element in the same order, so [1000, 2000] and
            // [2000, 1000] are unequal.
            if (!ListsEqual(this.AcceptableDataloggers, model.AcceptableDataloggers))
            {
                return false;
            }

            if (!ListsEqual(this.AvailableTimeLevels, model.AvailableTimeLevels))
            {
                return false;
            }

            if (!ListsEqual(this.AvailableTriggers, model.AvailableTriggers))
            {
                return false;
            }

            if (!this.Offline.Equals(model.Offline))
            {
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // Null or any object that isn't a TriggerPropertiesModel becomes null through as, so
            // the result is false.
            return this.Equals(obj as TriggerPropertiesModel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Chains the three list hashes and the flag with seed 17 and factor 23, so models that
            // Equals treats as equal get equal hashes.
            return ((((((17 * 23) + ListHash(AcceptableDataloggers)) * 23) + ListHash(AvailableTimeLevels)) * 23) + ListHash(AvailableTriggers)) * 23 + this.Offline.GetHashCode();
        }

        private static bool ListsEqual<T>(List<T> first, List<T> second)
        {
            // Covers both lists being null or being the same instance.
            if (object.ReferenceEquals(first, second))
            {
                return true;
            }

            if (first == null || second == null)
            {
                return false;
            }

            // SequenceEqual compares with the element type's default equality and requires equal
            // lengths.
            return first.SequenceEqual(second);
        }

        private static int ListHash<T>(List<T> list)
        {
            unchecked
            {
                int hash = 17;
                foreach (T item in list)
                {
                    // Each item folds into the running hash; for the uint list [1000, 2000] this
                    // gives 17*23+1000 = 1391, then 1391*23+2000 = 33993. Null items add 0.
                    hash = (hash * 23) + (item == null ? 0 : item.GetHashCode());
                }

                return hash;
            }
        }
    }
}
