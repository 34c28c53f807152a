/*
 * Describes one wizard page: title, description, position, whether it is editable, its printing
 * settings and an ordered list of components. Clone deep-copies the components and printing
 * settings, while the shared Empty instance is handed back as-is. Equals and GetHashCode work
 * field by field and take the components in order, so pages that hold the same components in a
 * different order are not equal. IsPrintable reads the printing settings to decide whether the
 * page belongs in a report.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.CustomWizard.Models
{
    public class WizardPageConfiguration : IEquatable<WizardPageConfiguration>, ICloneable
    {
        /// <summary>
        /// Shared sentinel. Clone and IsPrintable compare against it by reference, so a page only
        /// counts as Empty if it is this very object.
        /// </summary>
        private static readonly WizardPageConfiguration empty = new WizardPageConfiguration();

        private List<WizardComponentConfiguration> components;
        private string description;
        private bool isEditable;
        private uint position;
        private WizardPrintingSettings printingSettings;
        private string title;

        /// <summary>
        /// Every constructor sets both strings to empty and creates a new list and settings object,
        /// so a freshly built page has no null members. Position stays 0 here and editing is
        /// allowed.
        /// </summary>
        public WizardPageConfiguration()
        {
            description = string.Empty;

            components = new List<WizardComponentConfiguration>();

            title = string.Empty;

            IsEditable = true;

            printingSettings = new WizardPrintingSettings();
        }

        public WizardPageConfiguration(uint position)
        {
            description = string.Empty;

            components = new List<WizardComponentConfiguration>();

            title = string.Empty;

            IsEditable = true;

            printingSettings = new WizardPrintingSettings();

            Position = position;
        }

        /// <summary>
        /// Only this overload lets a page start out read-only.
        /// </summary>
        public WizardPageConfiguration(uint position, bool isEditable)
        {
            description = string.Empty;

            components = new List<WizardComponentConfiguration>();

            title = string.Empty;

            IsEditable = isEditable;

            printingSettings = new WizardPrintingSettings();

            Position = position;
        }

        public static WizardPageConfiguration Empty { get { return empty; } }

        public List<WizardComponentConfiguration> Components { get => components; set => components = value; }

        public string Description { get => description; set => description = value; }

        public bool IsEditable { get => isEditable; set => isEditable = value; }

        public uint Position { get => position; set => position = value; }

        public WizardPrintingSettings PrintingSettings { get => printingSettings; set => printingSettings = value; }

        public string Title { get => title; set => title = value; }

        public object Clone()
        {
            // Handing back the same object keeps any reference check against Empty true for its
            // copy.
            if (this == empty) return empty;

            var components = new List<WizardComponentConfiguration>();

            foreach (var component in Components)
            {
                // Each component is cloned on its own, so changing a copied component leaves the
                // source page untouched.
                components.Add(component.Clone() as WizardComponentConfiguration);
            }

            // The strings are shared between the two pages, while the list and the printing
            // settings belong to the copy alone.
            return new WizardPageConfiguration()
            {
                Title = Title,
                IsEditable = IsEditable,
                Position = Position,
                Description = Description,
                Components = components,
                PrintingSettings = PrintingSettings.Clone() as WizardPrintingSettings
            };
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as WizardPageConfiguration);
        }

        public bool Equals(WizardPageConfiguration other)
        {
            if (other == null)
            {
                return false;
            }

            // Reference equality; the class defines no == operator, so this is a quick exit for
            // the same instance.
            if (this == other)
            {
                return true;
            }

            // Types must match exactly, so a derived page is never equal to a base page that has
            // the same fields.
            if (GetType() != other.GetType())
            {
                return false;
            }

            if (!object.Equals(Title, other.Title))
            {
                return false;
            }

            if (IsEditable != other.IsEditable)
            {
                return false;
            }

            if (Position != other.Position)
            {
                return false;
            }

            if (!object.Equals(Description, other.Description))
            {
                return false;
            }

            if (!object.Equals(PrintingSettings, other.PrintingSettings)) return false;

            if (Components == null && other.Components != null)
            {
                return false;
            }

            if (Components != null && other.Components == null)
            {
                return false;
            }

            // Two null lists count as equal. A null list never equals an empty list.
            if (Components == null && other.Components == null) return true;
            if (!Components.SequenceEqual(other.Components)) return false;

            return true;
        }

        public override int GetHashCode()
        {
            // Multiply-and-add mixing that wraps silently on overflow. Example: empty title and
            // description are skipped, editable true adds 1 and position 0 adds 0, giving
            // 17*23+1=392 and then 392*23+0=9016 before components.
            int hash = 17;

            if (!string.IsNullOrEmpty(Title)) hash = hash * 23 + Title.GetHashCode();
            if (!string.IsNullOrEmpty(Description)) hash = hash * 23 + Description.GetHashCode();
            hash = hash * 23 + IsEditable.GetHashCode();
            hash = hash * 23 + Position.GetHashCode();
            // This mixes in a hash of each component it holds, in order, not the list object's
            // own hash code.
            if (Components != null) foreach (var component in Components) hash = hash * 23 + (component?.GetHashCode() ?? 0);
            if (PrintingSettings != null) hash = hash * 23 + PrintingSettings.GetHashCode();

            return hash;
        }

        public bool IsPrintable()
        {
            // Order matters: the sentinel checks run before the null check. The final check only
            // asks that Components is not null, so an empty list still counts as printable.
            if (this == empty) return false;

            if (PrintingSettings == WizardPrintingSettings.Empty) return false;

            if (PrintingSettings == null) return false;

            if (!PrintingSettings.AddToReport) return false;

            if (Components == null) return false;

            return true;
        }
    }
}
