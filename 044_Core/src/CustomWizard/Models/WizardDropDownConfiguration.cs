/*
 * Holds a drop-down's list of possible values on top of the shared component settings, with deep
 * cloning, value equality and a printability check. The shared Empty instance is special-cased so
 * that cloning returns it unchanged and it never counts as printable. Clone builds a fresh
 * instance and then fills it through CopyProperties, which copies the list and then defers to the
 * base for the shared fields.
 */
using Core.CustomWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.CustomWizard.Models
{
    public class WizardDropDownConfiguration : WizardComponentConfiguration, IEquatable<WizardDropDownConfiguration>, IPossibleValuesContainer
    {
        private static readonly WizardDropDownConfiguration empty = new WizardDropDownConfiguration();
        public static WizardDropDownConfiguration Empty => empty;
        public List<WizardPossibleValue> PossibleValues { get; set; }

        /// <summary>
        /// When this is Empty, Empty itself is returned rather than a copy, so the shared instance
        /// stays unique.
        /// </summary>
        public override object Clone()
        {
            if (this == empty)
            {
                return empty;
            }

            WizardDropDownConfiguration result = new WizardDropDownConfiguration();
            this.CopyProperties(result);
            return result;
        }

        public override bool Equals(object obj) => Equals(obj as WizardDropDownConfiguration);

        public bool Equals(WizardDropDownConfiguration other)
        {
            if (!base.Equals(other))
                return false;

            // Two null lists match, and a null list never matches a non-null one, even an empty
            // one. Two non-null lists must hold equal items in the same order.
            if (this.PossibleValues == null && other.PossibleValues == null)
            {
                return true;
            }
            else if (this.PossibleValues == null || other.PossibleValues == null)
            {
                return false;
            }
            else
            {
                return this.PossibleValues.SequenceEqual(other.PossibleValues);
            }
        }

        public override int GetHashCode()
        {
            // Each item is folded in order, so a different order usually gives a different hash,
            // matching the order-sensitive SequenceEqual. For two items with hashes a and b and a
            // base hash h, the result is ((17*23+h)*23+a)*23+b. A null item adds 0.
            int result = 17;
            result = result * 23 + base.GetHashCode();
            if (this.PossibleValues != null)
            {
                foreach (var possibleValue in this.PossibleValues)
                {
                    result = result * 23 + (possibleValue?.GetHashCode() ?? 0);
                }
            }
            return result;
        }

        public override bool IsPrintable()
        {
            if (this == empty)
                return false;

            // An empty but non-null list still goes on to the base check.
            if (PossibleValues == null)
            {
                return false;
            }
            return base.IsPrintable();
        }

        protected override void CopyProperties(WizardComponentConfiguration configuration)
        {
            if (configuration is WizardDropDownConfiguration config)
            {
                // Each item is cloned into a new list, so the copy shares no items with this
                // instance. When the source list is null, the target keeps whatever list it
                // already had.
                if (PossibleValues != null)
                {
                    config.PossibleValues = new List<WizardPossibleValue>();
                    foreach (var possibleValueConfig in PossibleValues)
                    {
                        config.PossibleValues.Add(possibleValueConfig.Clone() as WizardPossibleValue);
                    }
                }
            }

            base.CopyProperties(configuration);
        }
    }
}
