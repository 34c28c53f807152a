/*
 * Adds a column position to the shared component settings and includes it in cloning, equality and
 * hashing.
 */
using Core.CustomWizard.Interfaces;
using System;

namespace Core.CustomWizard.Models
{
    public partial class WizardTableColumnConfiguration : WizardComponentConfiguration, IEquatable<WizardTableColumnConfiguration>
    {
        public WizardTableColumnConfiguration()
        {
        }

        public WizardTableColumnConfiguration(int position)
        {
            Position = position;
        }

        public int Position { get; set; }

        public override object Clone()
        {
            // When this is Empty, Empty itself is returned rather than a copy.
            if (this == Empty)
            {
                return Empty;
            }

            // Position is passed through the constructor, and the remaining fields are then copied
            // by CopyProperties.
            WizardTableColumnConfiguration result = new WizardTableColumnConfiguration(Position);
            this.CopyProperties(result);
            return result;
        }

        public override bool Equals(object obj) => Equals(obj as WizardTableColumnConfiguration);

        public bool Equals(WizardTableColumnConfiguration other)
        {
            if (!base.Equals(other))
                return false;

            return Position == other.Position;
        }

        public override int GetHashCode()
        {
            // For a base hash h and Position 2, the result is (391+h)*23+2.
            return (17 * 23 + base.GetHashCode()) * 23 + this.Position.GetHashCode();
        }
    }
}
