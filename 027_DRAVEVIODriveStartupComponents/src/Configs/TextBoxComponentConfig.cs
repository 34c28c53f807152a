/*
 * Extends the enum component configuration with a Masked flag that is false by default and raises
 * a change notification only when its value actually changes.
 */
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class TextBoxComponentConfig : EnumComponentConfig
    {
        protected class TextBoxComponentOrdering : EnumComponentOrdering
        {
            public const int _12_Masked = 12;
        }

        private bool _masked;

        /// <summary>
        /// The flag is converted with LowerCaseBooleanConverter and placed at position 12 in the
        /// property order.
        /// </summary>
        [DefaultValue(false)]
        [TypeConverter(typeof(LowerCaseBooleanConverter))]
        [PropertyOrder(TextBoxComponentOrdering._12_Masked)]
        [Category("Configuration")]
        public virtual bool Masked
        {
            get { return _masked; }
            set
            {
                if (_masked == value)
                    return;

                _masked = value;
                OnPropertyChanged("Masked");
            }
        }
    }
}
