/*
 * Stores four report-printing flags and compares them by value: Equals checks each flag in turn
 * and GetHashCode folds the same four flags, so equal settings hash alike. A new instance has
 * AddToReport on and the rest off, which is also what the shared Empty instance holds. Clone
 * returns Empty itself and copies any other instance.
 */
using System;

namespace Core.CustomWizard.Models
{
    public class WizardPrintingSettings : IEquatable<WizardPrintingSettings>, ICloneable
    {
        public static WizardPrintingSettings Empty { get; } = new WizardPrintingSettings();
        public bool AddToReport { get; set; }
        public bool BlankLineAfter { get; set; }
        public bool OmitIfEmpty { get; set; }
        public bool PageBreakAfter { get; set; }

        public WizardPrintingSettings()
        {
            AddToReport = true;
        }

        public object Clone()
        {
            // Every field is a bool, so the memberwise copy is already a full, independent copy.
            return this == Empty ? Empty : MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as WizardPrintingSettings);
        }

        public bool Equals(WizardPrintingSettings other)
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

            if (AddToReport != other.AddToReport)
            {
                return false;
            }

            if (BlankLineAfter != other.BlankLineAfter)
            {
                return false;
            }

            if (OmitIfEmpty != other.OmitIfEmpty)
            {
                return false;
            }

            return PageBreakAfter == other.PageBreakAfter;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                // With default settings the running hash goes 392, 9016, 207368, 4769464, since
                // true hashes to 1 and false to 0.
                hash = (hash * 23) + AddToReport.GetHashCode();
                hash = (hash * 23) + BlankLineAfter.GetHashCode();
                hash = (hash * 23) + OmitIfEmpty.GetHashCode();
                hash = (hash * 23) + PageBreakAfter.GetHashCode();
                return hash;
            }
        }
    }
}
