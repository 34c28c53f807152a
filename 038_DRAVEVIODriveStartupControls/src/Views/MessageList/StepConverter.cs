/*
 * Lets a type-converter consumer such as a property grid show a wizard step as its translated
 * display name.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.Controls.Views.MessageList
{
    public class StepConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value yields an empty string for any destination type, so a message with no
            // related step shows a blank cell.
            if (value == null)
            {
                return String.Empty;
            }

            if (destinationType == typeof(string))
            {
                // The value must be an IWizardStep, or this cast throws.
                return ((IWizardStep) value).TranslatedDisplayName;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
