/*
 * Models a drop-down column in a wizard table, adding an ordered list of possible values to the
 * base column configuration. Clone builds a new instance at the same position and calls
 * CopyProperties, which deep-copies each possible value before letting the base class copy the
 * shared column settings. Equals runs the base comparison first and then compares the value lists
 * in order, and GetHashCode folds the values into the base hash in that same order so that equal
 * instances hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.CustomWizard.Interfaces;

namespace Core.CustomWizard.Models
{

    /// <summary>
    ///     Represents a wizard table dropDown column configuration
    /// </summary>
    public partial class WizardTableDropDownColumnConfiguration : WizardTableColumnConfiguration, IEquatable<WizardTableDropDownColumnConfiguration>, IPossibleValuesContainer
    {
        /// <summary>
        /// Delegates to the positional constructor with position 0, so a parameterless instance
        /// also starts with an empty, non-null value list.
        /// </summary>
        public WizardTableDropDownColumnConfiguration() : this(0)
        {
        }

        public WizardTableDropDownColumnConfiguration(int position) : base(position)
        {
            // CopyProperties adds into this list on the clone, so every instance needs a list
            // before it is used as a copy target.
            PossibleValues = new List<WizardPossibleValue>();
        }

        /// <summary>
        ///     Gets or sets a possible values. 
        /// </summary>
        [Newtonsoft.Json.JsonProperty(nameof(PossibleValues))]
        public List<WizardPossibleValue> PossibleValues { get; set; }

        /// <inheritdoc />
        public override object Clone()
        {
            // The shared Empty instance is returned as is, so callers comparing against Empty
            // still get a match after cloning.
            if (this == Empty)
            {
                return Empty;
            }

            var configuration = new WizardTableDropDownColumnConfiguration(this.Position);

            // The new instance already holds an empty list from its constructor, so the copied
            // values are appended to it.
            CopyProperties(configuration);

            return configuration;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as WizardTableDropDownColumnConfiguration);
        }

        /// <inheritdoc />
        public bool Equals(WizardTableDropDownColumnConfiguration other)
        {
            // Base fields are checked before the value lists, so a mismatch in common column
            // settings ends the comparison early.
            if (base.Equals(other) == false)
            {
                return false;
            }

            if (this.PossibleValues == null)
            {
                if (other.PossibleValues != null)
                {
                    return false;
                }
            }
            else
            {
                if (other.PossibleValues == null)
                {
                    return false;
                }
                // SequenceEqual depends on order and on each value's own Equals, so the same
                // values in a different order are not equal.
                if (this.PossibleValues.SequenceEqual(other.PossibleValues) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 17;

                // The base hash replaces the seed, so the column's common settings are part of the
                // result; for a base hash h and values a and b the result is (h*23+a)*23+b.
                hashCode = base.GetHashCode();

                if (PossibleValues != null)
                {
                    // Combines the values' hashes in order, matching the ordered comparison
                    // in Equals.
                    foreach (var item in PossibleValues)
                    {
                        hashCode = (hashCode * 23) + (item?.GetHashCode() ?? 0);
                    }
                }

                return hashCode;
            }
        }

        /// <inheritdoc />
        protected override void CopyProperties(WizardComponentConfiguration configuration)
        {
            if (configuration is WizardTableDropDownColumnConfiguration dropDownConfiguration)
            {
                if (PossibleValues != null)
                {
                    foreach (var item in PossibleValues)
                    {
                        // Each value is cloned rather than shared, so editing a clone's possible
                        // values leaves the source column unchanged.
                        dropDownConfiguration.PossibleValues.Add(item.Clone() as WizardPossibleValue);
                    }
                }
            }

            // Runs after the list copy, so the base class copies its own settings into the same
            // target.
            base.CopyProperties(configuration);
        }
    }
}
