/*
 * Holds one wizard table row as an ordered list of cells plus the Source and Target objects
 * attached to the row. Clone copies each cell but keeps the same Source and Target references, and
 * a single shared Empty instance is returned unchanged. Equals demands the exact same runtime
 * type, equal Source and Target, and the same cells in the same order, while GetHashCode mixes
 * those same parts in that order so that equal rows hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.CustomWizard.Models
{

    /// <summary>
    ///     Represents a wizard table row values
    /// </summary>
    public class WizardTableRowValues : IEquatable<WizardTableRowValues>, ICloneable
    {
        /// <summary>
        /// Shared sentinel for a row with no cells; Clone hands back this very instance instead of
        /// copying it.
        /// </summary>
        private static readonly WizardTableRowValues empty = new WizardTableRowValues();

        /// <summary>
        ///     Initializes a new instance of <see cref="WizardTableRowValues" /> class
        /// </summary>
        public WizardTableRowValues()
        {
            this.Cells = new List<WizardTableCell>();
        }

        /// <summary>
        ///     Gets an empty row values
        /// </summary>
        public static WizardTableRowValues Empty => empty;

        /// <summary>
        ///     Gets or sets a cells list
        /// </summary>
        [Newtonsoft.Json.JsonProperty(nameof(Cells))]
        public List<WizardTableCell> Cells { get; set; }

        /// <summary>
        ///     Gets or sets a row source
        /// </summary>
        [Newtonsoft.Json.JsonProperty(nameof(Source))]
        public object Source { get; set; }

        /// <summary>
        ///     Gets or sets a row target
        /// </summary>
        [Newtonsoft.Json.JsonProperty(nameof(Target))]
        public object Target { get; set; }

        /// <inheritdoc />
        public virtual object Clone()
        {
            if (this == empty)
            {
                return empty;
            }

            // Source and Target are assigned, not cloned, so the copy and the original point to
            // the same objects.
            var values = new WizardTableRowValues
            {
                Source = this.Source,
                Target = this.Target
            };

            foreach (var cell in this.Cells)
            {
                // Cells are cloned one by one, so changes to a copied row's cells do not reach the
                // original row.
                values.Cells.Add(cell.Clone() as WizardTableCell);
            }

            return values;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as WizardTableRowValues);
        }

        /// <inheritdoc />
        public bool Equals(WizardTableRowValues other)
        {
            if (other == null)
            {
                return false;
            }

            // Reference identity settles the result at once, before any field is compared.
            if (this == other)
            {
                return true;
            }

            // An exact type match is required, so a derived row never equals a base row even when
            // every field matches.
            if (this.GetType() != other.GetType())
            {
                return false;
            }

            // object.Equals handles nulls, so two rows whose Source is null on both sides pass
            // this check.
            if (!object.Equals(Source, other.Source))
            {
                return false;
            }

            if (!object.Equals(Target, other.Target))
            {
                return false;
            }

            // Two null cell lists count as equal; a null list and a non-null list, even an empty
            // one, do not.
            if (Cells == null)
            {
                return other.Cells == null;
            }

            if (other.Cells == null)
            {
                return false;
            }

            return this.Cells.SequenceEqual(other.Cells);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 17;

                // A null Source or Target is skipped instead of adding 0; for example, with a
                // Source hash of 5, a null Target and no cells the result is 17*23+5 = 396.
                if (Source != null)
                {
                    hashCode = (hashCode * 23) + Source.GetHashCode();
                }

                if (Target != null)
                {
                    hashCode = (hashCode * 23) + Target.GetHashCode();
                }

                if (Cells != null)
                {
                    // Combines the hashes of the cells in order, matching Equals.
                    foreach (var cell in Cells)
                    {
                        hashCode = (hashCode * 23) + (cell?.GetHashCode() ?? 0);
                    }
                }

                return hashCode;
            }
        }
    }
}
