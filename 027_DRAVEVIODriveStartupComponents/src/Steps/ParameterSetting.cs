/*
 * Describes one drive parameter for the hot commissioning test: its address, the value to write, a
 * free-text comment and an original value. The test configurator writes only the address and the
 * value to XML.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    public class ParameterSetting
    {
        private string _Address;
        private string _Comment;
        private string _Value;
        private FormattedValue _OriginalValue;


        [System.ComponentModel.TypeConverter(typeof(DataBindingConverter))]
        public virtual string Address
        {
            get => _Address;
            set => _Address = value;
        }


        /// <summary>
        /// The comment is edited with the multiline string editor in a design-time property grid.
        /// </summary>
        [System.ComponentModel.EditorAttribute("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public virtual string Comment
        {
            get => _Comment;
            set => _Comment = value;
        }


        public virtual string Value
        {
            get => _Value; 
            set => _Value = value;
        }
        
        
        /// <summary>
        /// OriginalValue is internal, so it is not visible outside this assembly, and the XML
        /// writer never stores it.
        /// </summary>
        internal virtual FormattedValue OriginalValue
        {
            get => _OriginalValue;
            set => _OriginalValue = value;
        }

		/// <inheritdoc />
		public override string ToString()
        {
            // The text shows only the address, so a null address gives "Parameter: ".
            return "Parameter: " + this.Address;
        }
    }
}
