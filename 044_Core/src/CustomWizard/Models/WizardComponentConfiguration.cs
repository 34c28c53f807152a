/*
 * Defines one wizard component's configuration, which XmlSerializer can read and write: its
 * caption, value, data binding, flags and printing settings. The XmlInclude list lets base-typed
 * references hold the derived table, drop-down and file-chooser configurations. A shared Empty
 * instance acts as a sentinel that Clone hands back unchanged and CopyProperties will not write
 * into. Equality and hashing compare field by field, and IsPrintable combines the printing
 * settings with the current Value to decide whether the component goes into a report.
 */
using System;
using System.Xml.Serialization;

namespace Core.CustomWizard.Models
{
    [XmlInclude(typeof(WizardTableColumnConfiguration))]
    [XmlInclude(typeof(WizardDropDownConfiguration))]
    [XmlInclude(typeof(WizardTableDropDownColumnConfiguration))]
    [XmlInclude(typeof(WizardFileChooserConfiguration))]
    [XmlInclude(typeof(WizardTableConfiguration))]
    public class WizardComponentConfiguration : IEquatable<WizardComponentConfiguration>, ICloneable
    {
        /// <summary>
        /// Each parameterless instance gets a fresh GUID string as its Identifier, so two
        /// default-built configurations differ by Identifier and never compare equal.
        /// </summary>
        public WizardComponentConfiguration() : this(Guid.NewGuid().ToString())
        {

        }

        /// <summary>
        /// Every string property starts as an empty string, not null, and PrintingSettings gets its
        /// own new instance.
        /// </summary>
        public WizardComponentConfiguration(string id)
        {
            Identifier = id;
            IsEditable = true;
            PrintingSettings = new WizardPrintingSettings();
            Type = WizardControlTypes.Text;
            Value = string.Empty;
            DataSource = string.Empty;
            DataTarget = string.Empty;
            Caption = string.Empty;
            Format = string.Empty;
        }

        /// <summary>
        /// A single shared sentinel, compared by reference throughout; its Identifier is a random
        /// GUID fixed at type load.
        /// </summary>
        public static WizardComponentConfiguration Empty { get; } = new WizardComponentConfiguration();

        public string Caption { get; set; }

        public string DataSource { get; set; }

        public string DataTarget { get; set; }

        public string Format { get; set; }

        public HeadingLevels HeadingLevel { get; set; }

        public string Identifier { get; set; }

        public bool IsAutoFill { get; set; }

        public bool IsEditable { get; set; }

        public bool IsMandatory { get; set; }

        public WizardPrintingSettings PrintingSettings { get; set; }

        public WizardControlTypes Type { get; set; }

        public string Value { get; set; }

        public virtual object Clone()
        {
            // Empty is returned as-is so the sentinel stays unique and a reference check against
            // it still matches after cloning.
            if (this == Empty)
                return Empty;

            // The new instance first gets a new GUID, which CopyProperties then overwrites with
            // this Identifier.
            var clone = new WizardComponentConfiguration();
            CopyProperties(clone);

            return clone;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as WizardComponentConfiguration);
        }

        public bool Equals(WizardComponentConfiguration other)
        {
            if (other == null)
                return false;

            // Exact runtime types must match, so a base instance never equals a derived one
            // holding the same values.
            if (GetType() != other.GetType())
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // The static object.Equals treats null and "" as different, and boxed bools and enums
            // are compared by value.
            return Equals(Value, other.Value) &&
                   Equals(Caption, other.Caption) &&
                   Equals(Format, other.Format) &&
                   Equals(DataTarget, other.DataTarget) &&
                   Equals(DataSource, other.DataSource) &&
                   Equals(HeadingLevel, other.HeadingLevel) &&
                   Equals(Identifier, other.Identifier) &&
                   Equals(IsAutoFill, other.IsAutoFill) &&
                   Equals(IsEditable, other.IsEditable) &&
                   Equals(IsMandatory, other.IsMandatory) &&
                   Equals(Type, other.Type) &&
                   Equals(PrintingSettings, other.PrintingSettings);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 17;
                // Null and empty strings are both skipped, so they hash alike, which stays
                // consistent because equal objects always hash equally. With only Value set, the
                // hash starts as 17 * 23 + Value.GetHashCode() and keeps multiplying by 23.
                if (!string.IsNullOrEmpty(Value)) hashCode = hashCode * 23 + Value.GetHashCode();
                if (!string.IsNullOrEmpty(Caption)) hashCode = hashCode * 23 + Caption.GetHashCode();
                if (!string.IsNullOrEmpty(DataTarget)) hashCode = hashCode * 23 + DataTarget.GetHashCode();
                if (!string.IsNullOrEmpty(DataSource)) hashCode = hashCode * 23 + DataSource.GetHashCode();
                if (!string.IsNullOrEmpty(Identifier)) hashCode = hashCode * 23 + Identifier.GetHashCode();
                if (!string.IsNullOrEmpty(Format)) hashCode = hashCode * 23 + Format.GetHashCode();
                if (PrintingSettings != null) hashCode = hashCode * 23 + PrintingSettings.GetHashCode();
                hashCode = hashCode * 23 + HeadingLevel.GetHashCode();
                hashCode = hashCode * 23 + IsAutoFill.GetHashCode();
                hashCode = hashCode * 23 + IsEditable.GetHashCode();
                hashCode = hashCode * 23 + IsMandatory.GetHashCode();
                hashCode = hashCode * 23 + Type.GetHashCode();
                return hashCode;
            }
        }

        public virtual bool IsPrintable()
        {
            if (this == Empty)
                return false;

            if (string.IsNullOrEmpty(Identifier))
                return false;

            if (PrintingSettings == null)
                return false;

            // The component is printed only when AddToReport is set, and OmitIfEmpty drops it only
            // while Value is empty. For example, AddToReport true, OmitIfEmpty true and Value ""
            // gives false.
            return PrintingSettings != WizardPrintingSettings.Empty
                   && PrintingSettings.AddToReport
                   && (!PrintingSettings.OmitIfEmpty || !string.IsNullOrEmpty(Value));
        }

        protected virtual void CopyProperties(WizardComponentConfiguration configuration)
        {
            if (configuration == null)
                return;

            // The shared sentinel is never written to, because a mutation would be seen everywhere
            // Empty is used.
            if (configuration == Empty)
                return;

            configuration.Identifier = Identifier;
            configuration.Caption = Caption;
            configuration.IsEditable = IsEditable;
            configuration.Type = Type;
            configuration.Value = Value;
            configuration.Format = Format;
            configuration.DataTarget = DataTarget;
            configuration.DataSource = DataSource;
            configuration.HeadingLevel = HeadingLevel;
            configuration.IsAutoFill = IsAutoFill;
            configuration.IsMandatory = IsMandatory;
            // PrintingSettings is cloned rather than shared, so editing the copy's settings leaves
            // the source untouched. If Clone returns some other type, the 'as' cast leaves the
            // copy's settings null.
            configuration.PrintingSettings = PrintingSettings?.Clone() as WizardPrintingSettings;
        }
    }
}
