/*
 * Holds a table's ordered column configurations on top of the shared component settings, with deep
 * cloning, value equality and a printability check. The shared Empty instance is never copied by
 * Clone and never counts as printable. Clone creates a blank table and fills it through
 * CopyProperties, which clones every column (keeping its Position) before the base copies the
 * shared fields.
 */
using Core.CustomWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.CustomWizard.Models
{
    public class WizardTableConfiguration : WizardComponentConfiguration, IEquatable<WizardTableConfiguration>
    {
        private static readonly WizardTableConfiguration empty = new WizardTableConfiguration();
        public static WizardTableConfiguration Empty => empty;

        public WizardTableConfiguration()
        {
        }

        public WizardTableConfiguration(string id) : base(id)
        {
        }

        public List<WizardTableColumnConfiguration> Columns { get; set; }

        public override object Clone()
        {
            if (this == empty)
            {
                return empty;
            }

            WizardTableConfiguration result = new WizardTableConfiguration();
            this.CopyProperties(result);
            return result;
        }

        public override bool Equals(object obj) => Equals(obj as WizardTableConfiguration);

        public bool Equals(WizardTableConfiguration other)
        {
            if (!base.Equals(other))
                return false;

            // Null and non-null column lists never match. Non-null lists must hold equal columns
            // in the same order.
            if (this.Columns == null && other.Columns == null)
            {
                return true;
            }
            else if (this.Columns == null || other.Columns == null)
            {
                return false;
            }
            else
            {
                return this.Columns.SequenceEqual(other.Columns);
            }
        }

        public override int GetHashCode()
        {
            // The columns are folded in order with the same 17/23 scheme, so reordering the
            // columns usually changes the hash. A null column adds 0.
            int result = 17;
            result = result * 23 + base.GetHashCode();
            if (this.Columns != null)
            {
                foreach (var column in this.Columns)
                {
                    result = result * 23 + (column?.GetHashCode() ?? 0);
                }
            }
            return result;
        }

        public override bool IsPrintable()
        {
            if (this == empty)
                return false;

            // A table with a null column list is not printable. An empty list is passed on to the
            // base check.
            if (Columns == null)
            {
                return false;
            }
            return base.IsPrintable();
        }

        protected override void CopyProperties(WizardComponentConfiguration configuration)
        {
            // When the source has no columns, the target's Columns is left untouched. Otherwise a
            // fresh list of cloned columns replaces it.
            if (configuration is WizardTableConfiguration config && Columns != null)
            {
                config.Columns = new List<WizardTableColumnConfiguration>();
                foreach (var column in Columns)
                {
                    config.Columns.Add(column.Clone() as WizardTableColumnConfiguration);
                }
            }

            base.CopyProperties(configuration);
        }
    }
}
