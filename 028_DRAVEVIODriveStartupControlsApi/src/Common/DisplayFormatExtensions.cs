/*
 * Formats drive parameter values as text for a chosen DisplayFormat. Enum values and arbitrary
 * objects are reduced to a double where possible and passed to the double overload, which does the
 * actual rounding, integer, hex or grouped-binary formatting. Strings and non-convertible objects
 * skip that path and use their type converter with the invariant culture.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.Converters;
using Core.Lib.Extensions;
using System;
using System.Globalization;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Controls.Api.Common
{
    public static class DisplayFormatExtensions
    {
        private static readonly System.ComponentModel.DoubleConverter Converter = new System.ComponentModel.DoubleConverter();

        /// <summary>
        /// Left-pads the bit string with zeros to numberOfBits, then puts "_" before every 8th
        /// character, counting from index 0. For example, "101" with 16 bits becomes
        /// "_00000000_00000101". If bitsRelevant is longer than numberOfBits, Enumerable.Range gets
        /// a negative count and throws ArgumentOutOfRangeException. A negative value under Binary16
        /// does this, since its base-2 string has 32 digits.
        /// </summary>
        public static string FormatBinaryValue(string bitsRelevant, int numberOfBits)
        {
            string padded = StringExtensions.Concat(Enumerable.Range(0, numberOfBits - bitsRelevant.Length).Select(z => "0")) + bitsRelevant;
            return StringExtensions.Concat(padded.Select((ch, idx) => idx % 8 == 0 ? "_" + ch : ch.ToString())).TrimStart();
        }

        public static string ToString(this EnumValue val, DisplayFormat displayFormat)
        {
            switch (displayFormat)
            {
                case DisplayFormat.Default:
                    return val.ToString();
                case DisplayFormat.Integer:
                case DisplayFormat.Hexadecimal:
                case DisplayFormat.Binary16:
                case DisplayFormat.Binary32:
                case DisplayFormat.FloatingPoint:
                    // val.Value is parsed with the current culture before the double overload
                    // formats it.
                    return ToString(double.Parse(val.Value), displayFormat);
                default:
                    throw new ArgumentOutOfRangeException(nameof(displayFormat));
            }
        }

        public static string ToString(this object value, DisplayFormat displayFormat)
        {
            if (value == null)
                return string.Empty;

            IConvertible cval = value as IConvertible;
            if (cval != null && cval.GetTypeCode() != TypeCode.String)
            {
                return ToString(cval.ToDouble(null), displayFormat);
            }
            return System.ComponentModel.TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
        }

        public static string ToString(this double d, DisplayFormat displayFormat)
        {
            double roundedValue;
            int hexValue;
            // NaN is returned as invariant text before the switch, so it never reaches
            // Convert.ToInt32, which would throw on it.
            if (double.IsNaN(d))
            {
                return d.ToString(CultureInfo.InvariantCulture);
            }
            switch (displayFormat)
            {
                case DisplayFormat.Default:
                case DisplayFormat.FloatingPoint:
                    roundedValue = ValueUtils.Round(d);
                    break;
                case DisplayFormat.Integer:

                    // Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4. Values
                    // outside the int range throw OverflowException.
                    hexValue = Convert.ToInt32(d);
                    return hexValue.ToString(CultureInfo.InvariantCulture);
                case DisplayFormat.Hexadecimal:
                    return HexConverter.ToHex(Convert.ToInt32(d));
                case DisplayFormat.Binary16:
                    return FormatBinaryValue(Convert.ToString(Convert.ToInt32(d), 2), 16);
                case DisplayFormat.Binary32:
                    return FormatBinaryValue(Convert.ToString(Convert.ToInt32(d), 2), 32);
                default:
                    throw new ArgumentOutOfRangeException(nameof(displayFormat));
            }
            return roundedValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
