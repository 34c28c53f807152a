/*
 * Normalises parameter address text for data binding. A string that parses as a ParameterAddress
 * is rewritten to the address's UnifiedForm, and any other string passes through unchanged.
 * ConvertFrom reuses ConvertTo, so both directions give the same result.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.Components
{
    public class DataBindingConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return false;
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return false;
        }
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Conversion from a string is the same normalisation as conversion to a string, so the
            // target is fixed to string.
            return ConvertTo(context, culture, value, typeof(string));
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string strValue = value as string;
            if (strValue != null)
            {
                ParameterAddress address;
                // If the text does not parse, the original string is kept as it is.
                if (ParameterAddress.TryParse(strValue, out address))
                    strValue = address.UnifiedForm;
            }

            // Only values that are not strings reach the base converter.
            return strValue ?? base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
