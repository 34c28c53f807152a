/*
 * Turns strings into DriveAddress values for TypeConverter callers by handing them to
 * DriveAddress.Parse, and leaves every other source type to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    public class DriveAddressConverter : TypeConverter
    {

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Parse throws FormatException for null, empty or unmatched text, and may return a
                // ParameterAddress subtype instead of a plain DriveAddress.
                return DriveAddress.Parse((string)value);  
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
