using DRAVEVIO.Model.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;

namespace DRAVEVIO.WizardEngine.Api.Configuration
{
    /// <summary>
    /// Singe configuration item.
    /// </summary>
    public partial class ConfigurationItem : ICloneable
    {
        #region Members        
        /// <summary>
        /// Starts false, so a new item counts as not yet sent until it is marked.
        /// </summary>
        private bool downloaded;
        private string name;
        private IWizardStep owner;
        private ConfigurationItemStatus status;
        private string unit;
        private string value;
        private string valueMeaning;
        private ConfigurationItemValueType valueType;
        #endregion

        #region Construction and destruction
        /// <summary>
        /// Object constructor.
        /// </summary>
        public ConfigurationItem(string name, string value)
        {
            // Goes through the virtual setters, so a derived class's overrides run here before
            // that class's own constructor body.
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Object constructor with the value's unit.
        /// </summary>
        public ConfigurationItem(string name, string value, string unit) : this(name, value)
        {
            Unit = unit;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Downloaded state.
        /// </summary>
        public virtual bool Downloaded { get => downloaded; set => downloaded = value; }

        /// <summary>
        /// Name.
        /// </summary>
        public virtual string Name { get => name; set => name = value; }

        /// <summary>
        /// The wizard step which created this configuration item.
        /// </summary>
        public virtual IWizardStep Owner { get => owner; set => owner = value; }

        /// <summary>
        /// Wizard step configuration status.
        /// </summary>
        public virtual ConfigurationItemStatus Status { get => status; set => status = value; }

        /// <summary>
        /// Unit.
        /// </summary>
        public virtual string Unit { get => unit; set => unit = value; }

        /// <summary>
        /// Value.
        /// </summary>
        public virtual string Value { get => value; set => this.value = value; }

        /// <summary>
        /// Literal meaning of parameter value.
        /// </summary>
        public virtual string ValueMeaning { get => valueMeaning; set => valueMeaning = value; }

        /// <summary>
        /// Configuration item type.
        /// </summary>
        public virtual ConfigurationItemValueType ValueType { get => valueType; set => valueType = value; }
        #endregion

        #region Methods
        /// <summary>
        /// Clone a configuration item.
        /// </summary>
        public virtual object Clone()
        {
            // Uses a three-argument constructor that is defined outside this file; this file only
            // shows the two-argument one, which leaves Unit unset. The result is a shallow copy,
            // so Owner refers to the same wizard step as this item rather than a copy of it.
            ConfigurationItem configurationItem = new ConfigurationItem(Name, Value, Unit)
            {
                ValueMeaning = ValueMeaning,
                Downloaded = Downloaded,
                Owner = Owner,
                ValueType = ValueType,
                Status = Status
            };

            return configurationItem;
        }

        /// <summary>
        /// Copy internal data between two configuration items.
        /// </summary>
        public virtual void CopyData(ConfigurationItem source)
        {
            // Every field is overwritten, including Owner and Downloaded, so the target ends up
            // reporting the source's step and download state. A null source throws before any
            // field is changed.
            Name = source.Name;
            Value = source.Value;
            Unit = source.Unit;
            ValueMeaning = source.ValueMeaning;
            Downloaded = source.Downloaded;
            Owner = source.Owner;
            ValueType = source.ValueType;
            Status = source.Status;
        }

        /// <summary>
        /// Convert to string.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // Unit and ValueMeaning are left out of the text, so two items that differ only in
            // those fields format the same. A null Name or Value prints as empty text.
            return string.Format("{0}; {1}; {2}; {3}", Name, Downloaded, Value, ValueType);
        }
        #endregion
    }
}
