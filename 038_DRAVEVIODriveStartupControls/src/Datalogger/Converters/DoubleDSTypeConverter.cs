/*
 * Turns a value into a double by parsing its text with StringUtils.TryParseDouble first, and uses
 * the DoubleConverter behaviour only when that fails.
 */
using Core.Lib.Utils;
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger.Converters
{
    /// <summary>
    /// Converter for all ParameterDescriptor values of RealOrDataWord type
    /// </summary>
    class DoubleDSTypeConverter : DoubleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            double result;

            // A null value, or text the helper rejects, goes to the base converter's own handling.
            if (value == null || !StringUtils.TryParseDouble( value.ToString(), out result))
                return base.ConvertFrom(context, culture, value);

            return result;
        }
    }
}
