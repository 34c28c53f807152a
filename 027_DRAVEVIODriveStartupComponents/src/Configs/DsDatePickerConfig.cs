/*
 * Holds the settings for a date picker: a format pattern string and a DateTimePickerFormat mode.
 * Both fields start at the values named in their DefaultValue attributes. Each setter compares the
 * new value with the stored one, using an ordinal comparison for the string, and raises a change
 * notification only when they differ. The ordering constants set where the two properties appear.
 */
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.ComponentModel;
using System.Windows.Forms;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace DRAVEVIO.DriveStartup.Components.Configs
{
    public class DsDatePickerConfig : LabeledComponentConfig
    {
        protected class DsDatePickerOrdering : LabeledComponentConfig.LabeledComponentOrdering
        {
            public const int _12_DateFormat = 12;
            public const int _14_Format = 14;
        }
        
        /// <summary>
        /// This initial value must match the DefaultValue attribute on DateFormat. Tools that read
        /// that attribute treat a matching value as the default when they reset the property or
        /// decide whether to serialize it.
        /// </summary>
        private string _DateFormat = "dd.MM.yyyy";
        /// <summary>
        /// Custom is the WinForms DateTimePicker mode that displays dates using a custom format
        /// string.
        /// </summary>
        private DateTimePickerFormat _Format = DateTimePickerFormat.Custom;
        
        /// <summary>
        /// The field starts at this declared default.
        /// </summary>
        [DefaultValue("dd.MM.yyyy")]
        [Category("Configuration")]
        [PropertyOrder(DsDatePickerOrdering._12_DateFormat)]
        public virtual string DateFormat {
            get {
                return _DateFormat;
            }
            set {
                // The comparison is ordinal, so "dd.MM.yyyy" and "DD.MM.YYYY" count as different
                // values and the change is reported.
                if (string.Equals(_DateFormat, value, StringComparison.Ordinal))
                {
                    return;
                }
                _DateFormat = value;
                OnPropertyChanged("DateFormat");
            }
        }
        
        /// <summary>
        /// The field starts at Custom, the declared default.
        /// </summary>
        [DefaultValue(DateTimePickerFormat.Custom)]
        [Category("Configuration")]
        [PropertyOrder(DsDatePickerOrdering._14_Format)]
        public virtual DateTimePickerFormat Format {
            get {
                return _Format;
            }
            set {
                if ((_Format == value))
                {
                    return;
                }
                _Format = value;
                OnPropertyChanged("Format");
            }
        }
    }
}
