/*
 * Holds an Id/Value pair with value equality, so two separate instances with the same strings
 * compare equal and hash alike. A shared Empty instance with both strings empty is the blank
 * value, and Clone keeps it shared instead of copying it.
 */
using System;

namespace Core.CustomWizard.Models
{
    public class WizardPossibleValue : ICloneable, IEquatable<WizardPossibleValue>
    {
        public static WizardPossibleValue Empty { get; } = new WizardPossibleValue();
        public string Id { get; set; }
        public string Value { get; set; }

        public WizardPossibleValue()
        {
            Id = string.Empty;
            Value = string.Empty;
        }

        public WizardPossibleValue(string id, string value)
        {
            Id = id;
            Value = value;
        }

        public object Clone()
        {
            // The == here compares references, so only the Empty object itself comes back as-is,
            // and a clone of Empty is the same object as Empty.
            return this == Empty ? Empty : new WizardPossibleValue(Id, Value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as WizardPossibleValue);
        }

        public bool Equals(WizardPossibleValue other)
        {
            if (other == null)
            {
                return false;
            }

            if (GetType() != other.GetType())
            {
                return false;
            }

            return (Id == other.Id) && (Value == other.Value);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = (hash * 23) + GetType().GetHashCode();
                hash = (hash * 23) + Id.GetHashCode();
                hash = (hash * 23) + Value.GetHashCode();
                return hash;
            }
        }
    }
}
