/*
 * Describes one table cell by its column, its value and two binding strings, with value equality
 * over all four. Equals compares the column first and then the three strings by ordinal content,
 * and GetHashCode mixes the same fields, so equal cells hash alike. The shared Empty cell has
 * column 0 and empty strings. Clone returns that cell unchanged and copies any other cell field by
 * field.
 */
using System;

namespace Core.CustomWizard.Models
{
    public class WizardTableCell : IEquatable<WizardTableCell>, ICloneable
    {
        public static WizardTableCell Empty { get; } = new WizardTableCell();
        public int Column { get; set; }
        public string SourceDataBinding { get; set; }
        public string TargetDataBinding { get; set; }
        public string Value { get; set; }

        public WizardTableCell()
        {
            SourceDataBinding = string.Empty;
            Value = string.Empty;
            TargetDataBinding = string.Empty;
        }

        /// <summary>
        /// This is virtual so a derived cell can copy its own fields. Equals checks the exact
        /// runtime type, so a derived clone never equals a base cell.
        /// </summary>
        public virtual object Clone()
        {
            if (this == Empty)
            {
                return Empty;
            }

            var clone = new WizardTableCell();
            clone.Column = Column;
            clone.Value = Value;
            clone.SourceDataBinding = SourceDataBinding;
            clone.TargetDataBinding = TargetDataBinding;
            return clone;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as WizardTableCell);
        }

        public bool Equals(WizardTableCell other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (GetType() != other.GetType())
            {
                return false;
            }

            if (Column != other.Column)
            {
                return false;
            }

            if (!string.Equals(Value, other.Value))
            {
                return false;
            }

            if (!string.Equals(SourceDataBinding, other.SourceDataBinding))
            {
                return false;
            }

            return string.Equals(TargetDataBinding, other.TargetDataBinding);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;

                // Null or empty strings are skipped and add nothing, so a cell with empty strings
                // in column 2 hashes to 17*23 + 2 = 393.
                if (!string.IsNullOrEmpty(Value))
                {
                    hash = (hash * 23) + Value.GetHashCode();
                }

                if (!string.IsNullOrEmpty(SourceDataBinding))
                {
                    hash = (hash * 23) + SourceDataBinding.GetHashCode();
                }

                if (!string.IsNullOrEmpty(TargetDataBinding))
                {
                    hash = (hash * 23) + TargetDataBinding.GetHashCode();
                }

                hash = (hash * 23) + Column.GetHashCode();

                return hash;
            }
        }
    }
}
