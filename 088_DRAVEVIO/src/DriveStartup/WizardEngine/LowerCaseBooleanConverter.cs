/*
 * Boolean-to-string conversion is made to yield lower-case text, such as "true" rather than
 * "True", while every other conversion is left to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// A boolean converter, that converts to lower case
    /// </summary>
    public class LowerCaseBooleanConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string targets are lowered, because the base result is cast to string here.
            if (destinationType == typeof(string))
                return ((string)base.ConvertTo(context, culture, value, destinationType)).ToLower();
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
