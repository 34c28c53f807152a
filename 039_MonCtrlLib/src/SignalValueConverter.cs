/*
 * Converts a double signal value to display text and parses user-entered text back into a double,
 * choosing decimal, hexadecimal or binary handling from the user display format and the display
 * format. ConvertToString and TryConvertToDouble apply the same first test on those two formats.
 * The private parsers strip whitespace and an optional prefix before parsing. Each parser returns
 * a pair where 0 means success and -1 means failure with a value of 0.
 */
using System;
using System.Linq;
using Core.Lib.Converters;

namespace MonCtrlLib
{
    public static class SignalValueConverter
    {
        /// <summary>
        /// Display formats treated as decimal when the user format is default, or float with
        /// decimals set. In that case any other display format is shown and parsed as hexadecimal.
        /// </summary>
        private static readonly DisplayFormat[] DecimalDisplayFormats = new DisplayFormat[5]
        {
            DisplayFormat.optimized_dec,
            DisplayFormat.scientific,
            DisplayFormat.HH_MM_SS,
            DisplayFormat.MM_SS_MS,
            DisplayFormat.dd_HH_MM_SS
        };

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ConvertToString(double value, DisplayFormat displayFormat,
            UserDisplayFormat userDisplayFormat, int numberOfDecimals)
        {
            // Default format, or float with at least one decimal, defers to the display format.
            // For example, default with scientific goes through ConvertNumericToString, while
            // default with a format not in the list goes to hex.
            if (userDisplayFormat == UserDisplayFormat.default_format ||
                userDisplayFormat == UserDisplayFormat.float_format && numberOfDecimals > 0)
            {
                return DecimalDisplayFormats.Contains(displayFormat)
                    ? ParameterValueDisplayConverter.ConvertNumericToString(value, numberOfDecimals, false)
                    : ParameterValueDisplayConverter.FormatHexNumber(value,
                        btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(34184), true, false);
            }
            // Reached only when numberOfDecimals is 0 or less, so the value is printed unrounded
            // in the current culture.
            if (userDisplayFormat == UserDisplayFormat.float_format)
                return value.ToString(System.Globalization.CultureInfo.CurrentCulture);
            if (userDisplayFormat == UserDisplayFormat.hexa_format)
                return ParameterValueDisplayConverter.FormatHexNumber(value,
                    btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(34184), true, false);
            // Any user format not handled above falls through to binary.
            return ParameterValueDisplayConverter.FormatBinaryNumber(value, null, false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static (int, double) TryConvertToDouble(string inputValue, DisplayFormat displayFormat,
            UserDisplayFormat userDisplayFormat, int numberOfDecimals)
        {
            // Blank input fails before any format is considered.
            if (string.IsNullOrWhiteSpace(inputValue))
                return (-1, 0.0);
            if (userDisplayFormat == UserDisplayFormat.default_format ||
                userDisplayFormat == UserDisplayFormat.float_format && numberOfDecimals > 0)
            {
                return DecimalDisplayFormats.Contains(displayFormat)
                    ? ParseDecimal(inputValue)
                    : ParseHex(inputValue);
            }
            if (userDisplayFormat == UserDisplayFormat.binary_format)
                return ParseBinary(inputValue);
            if (userDisplayFormat == UserDisplayFormat.float_format)
                return ParseDecimal(inputValue);
            // Unlike ConvertToString, an unrecognised user format is not parsed as binary and
            // fails instead.
            return userDisplayFormat == UserDisplayFormat.hexa_format
                ? ParseHex(inputValue)
                : (-1, 0.0);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static (int, double) ParseBinary(string text)
        {
            string e;
            if (string.IsNullOrWhiteSpace(text))
            {
                return (-1, 0d);
            }

            // Whitespace goes first so a prefix after leading spaces is still found, and grouped
            // digits like "1010 1010" read as 10101010, which is 170.
            e = RemoveWhiteSpace(text);
            e = RemovePrefix(e, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(34192));
            if (string.IsNullOrWhiteSpace(e))
            {
                return (-1, 0d);
            }

            try
            {
                // Convert.ToInt64 with base 2 throws on a non-binary digit or on too many digits,
                // and the catch turns that into failure.
                return (0, Convert.ToInt64(e, 2));
            }
            catch
            {
                return (-1, 0d);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static (int, double) ParseDecimal(string text)
        {
            double e;
            // Current culture is tried before the invariant culture, so input in either convention
            // is accepted, and the current culture wins when both could parse it.
            if (!double.TryParse(
                    text, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.CurrentCulture, out e) &&
                !double.TryParse(
                    text, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out e))
                return (-1, 0d);
            return (0, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static (int, double) ParseHex(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return (-1, 0.0);
            }

            string e = RemoveWhiteSpace(text);
            e = RemovePrefix(e, btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(34184));
            if (string.IsNullOrWhiteSpace(e))
            {
                return (-1, 0.0);
            }

            long i;
            // For example, "1F" gives 31. HexNumber allows no sign or decimal point, so text such
            // as "1.5" fails both attempts and is retried as decimal text.
            if (!long.TryParse(e, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.CurrentCulture, out i) &&
                !long.TryParse(e, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.InvariantCulture, out i))
                return ParseDecimal(e);
            return (0, i);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string RemovePrefix(string text, string prefix)
        {
            // Matching ignores case and strips only one leading occurrence.
            if (!text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return text;
            }

            return text.Substring(prefix.Length);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string RemoveWhiteSpace(string text)
        {
            // Drops every whitespace character, including interior ones, not just those at the
            // ends.
            return new string(text.ToCharArray()
                .Where(ch => !char.IsWhiteSpace(ch)).ToArray());
        }
    }
}
