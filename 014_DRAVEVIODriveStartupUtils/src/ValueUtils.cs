using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.Utils
{
    using Core.Lib.Utils;
    using Core.Lib.Converters;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The class provides value utilities.
    /// </summary>
    public static class ValueUtils
    {
        /// <summary>
        ///     Provides access to the external double difference .
        /// </summary>
        private static double tempDifference = double.NaN;

        /// <summary>
        ///     Provides access to the external double difference .
        /// </summary>
        public static double DifferenceTolerance
        {
            // A NaN backing value means no override is set, so the getter falls back to the
            // application setting. Assigning NaN restores the setting value. The tolerance is a
            // percentage, as CompareWithTolerance and IsEqualWithTolerance multiply the relative
            // difference by 100 before comparing.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return double.IsNaN(tempDifference) ? Properties.Settings.Default.DifferenceTolerance
                                                    : tempDifference;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tempDifference = value; }
        }

        /// <summary>
        ///     Assume valueX is from equipment, and valueY is from project file.
        /// </summary>
        /// <param name = "valueX">The equipment value.</param>
        /// <param name = "valueY">The expected value.</param>
        /// <param name = "roundDoubles">Whether different double values are compared with rounding.</param>
        /// <returns>True when valueY matches to valueX, otherwise false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareValues(string valueX, string valueY, bool roundDoubles)
        {
            double dLeft = 0;
            double dRight = 0;

            uint ui32Left = 0;
            uint ui32Right = 0;

            bool result;
            try
            {
                // Reference or ordinal equality comes first, so two nulls match and identical text
                // needs no parsing.
                if (valueX == valueY)
                {
                    result = true;
                }
                else if (valueX == null || valueY == null)
                {
                    result = false;
                }
                else if (StringUtils.TryParseDouble(valueX, out dLeft) && StringUtils.TryParseDouble(valueY, out dRight))
                {
                    result = dLeft == dRight || (roundDoubles && CompareWithRound(dLeft, dRight));
                }
                else if (BinaryConverter.TryParseFromBinary(valueX, out ui32Left)
                         && BinaryConverter.TryParseFromBinary(valueY, out ui32Right)
                         && ui32Left == ui32Right)
                {
                    result = true;
                }
                else if (HexConverter.TryParseFromHex(valueX, out ui32Left))
                {
                    // Both sides must parse as hexadecimal; if only the equipment side does, the
                    // values do not match.
                    result = HexConverter.TryParseFromHex(valueY, out ui32Right) ? ui32Left == ui32Right : false;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        ///     Assume both of valueX and valueY are value of the same type.
        /// </summary>
        /// <param name = "valueX">The value to compare.</param>
        /// <param name = "valueY">The value that used to compare.</param>
        /// <returns>True when same value, otherwise false. That's it.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareValues(object valueX, object valueY)
        {
            try
            {
                var dLeft = Convert.ToDouble(valueX);
                var dRight = Convert.ToDouble(valueY);

                return dLeft == dRight;
            }
            catch (Exception)
            {
                return Comparer.DefaultInvariant.Compare(valueX, valueY) == 0;
            }
        }

        /// <summary>
        ///     Assume value is from equipment, and projectValue is a string attribute from project file.
        /// </summary>
        /// <param name = "projectValue">The expected value as a string.</param>
        /// <param name = "value">The equipment value.</param>
        /// <returns>True when projectValue is match to value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareValues(string projectValue, object value)
        {
            // The project text is converted to the runtime type of the equipment value. value must
            // not be null, because GetType is called on it.
            var expectedValue = StringUtils.CovertTo(value.GetType(), projectValue);
            if (expectedValue == null)
            {
                return false;
            }

            return CompareValues(expectedValue, value);
        }

        /// <summary>
        ///     Compares two values, allowing the rounding error of the larger magnitude.
        /// </summary>
        /// <param name = "valueX">The value to compare.</param>
        /// <param name = "valueY">The value that used to compare.</param>
        /// <returns>True when the values match within the rounding error.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareWithRound(double valueX, double valueY)
        {
            if (valueX == valueY)
                return true;

            double Difference = valueX - valueY;
            // The allowed error follows the larger magnitude. For example, 123.4 and 123.8 give n
            // = 123.8, tolerance 0.5 and a match. 1.234 and 1.24 give n = 1.24, tolerance 0.005
            // and a match too, since the difference is 0.006 minus rounding... no: 0.006 is
            // greater than 0.005, so they do not match.
            double tolerance = GetRoundError(Math.Max(Math.Abs(valueX), Math.Abs(valueY)));

            return Math.Abs(Difference) <= tolerance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetRoundError(double n)
        {
            var corrTable = new Dictionary<double, double>();
            corrTable.Add(100.0, 0.5);
            corrTable.Add(10.0, 0.05);
            corrTable.Add(1, 0.005);
            corrTable.Add(0.1, 0.0005);
            corrTable.Add(0.01, 0.00005);
            corrTable.Add(0.001, 0.000005);
            corrTable.Add(0.0001, 0.0000005);
            corrTable.Add(0.00001, 0.00000005);

            Double result = 0;

            foreach (var corrEntry in corrTable)
            {
                if (n > corrEntry.Key)
                {
                    result = corrEntry.Value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        ///     Compare methods assume X as original value, return 0 if same, 1 if Y is lower, -1 if X is lower.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CompareWithTolerance(double valueX, double valueY)
        {
            const int diff = 0;
            if (valueX == valueY)
                return diff;

            double difference = valueX - valueY;

            // The difference is relative to valueX. With a tolerance of 1, X = 100 and Y = 99.5
            // give 0.5%, which counts as equal. If valueX is 0 and Y is not, the ratio is infinite
            // and the sign of the difference decides the result.
            if (((Math.Abs(difference) / Math.Abs(valueX)) * 100) < DifferenceTolerance)
            {
                return diff;
            }

            // A return of 1 means Y is below X, and -1 means X is below Y.
            if (difference > 0)
                return 1;

            return -1;
        }

        /// <summary>
        ///     Convert the value object to specified type.
        /// </summary>
        /// <param name = "value">Value to be converted.</param>
        /// <param name = "targetType">Targeted type.</param>
        /// <returns>Converted value, or null if the value cannot be converted to the expected type by invariant culture.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ConvertTo(Type targetType, object value)
        {
            if (value == null)
            {
                return null;
            }

            TypeConverter converter;
            if (value is string)
            {
                // Strings go through the string parser instead of a TypeConverter, so textual
                // input is handled the same way as in the project comparison.
                return StringUtils.CovertTo(targetType, (string) value);
            }

            converter = TypeDescriptor.GetConverter(value);

            if (converter.CanConvertTo(targetType))
            {
                // The converter is chosen by the source value, so only conversions that the source
                // type's converter supports succeed. Otherwise null is returned.
                return converter.ConvertTo(value, targetType);
            }

            return null;
        }

        /// <summary>
        /// Formats the raw binary string to 16 bits spaced string. Example: BinaryValue = 1010101010101010 => 1010 1010 1010 1010
        /// </summary>
        /// <param name="binary">The binary string.</param>
        /// <returns>The formatted binary string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatRawBinaryStringTo16BitsSpacedString(string binary)
        {
            if (binary == null)
            {
                throw new ArgumentNullException("binary");
            }

            if (binary.Length > 16)
            {
                throw new InvalidOperationException("The input string length is longer than 32 bytes. [1]");
            }

            if (!Regex.IsMatch(binary,@"^[0-1]+$"))
            {
                throw new InvalidOperationException("The input string does not contain only binary character.");
            }


            StringBuilder sb = new StringBuilder();
            // Padding to 16 makes each character position equal to its bit position counted from
            // the most significant bit. For example, "101" becomes 0000000000000101.
            binary = binary.PadLeft(16, '0');
            char[] binaryChars = binary.ToCharArray();

            int index = binary.IndexOf('1');
            if (index == -1)
            {
                //show the last nibble while there is no '1' in the binary
                index = 12;
            }

            // Output starts at the nibble holding the first '1'. For example, "101" gives index
            // 13, offset 4 and split 12, producing "(0101)". "1000000000" gives index 6 and split
            // 4, producing "(0010 0000 0000)".
            int offset = (4 - index / 4) * 4;
            int split = 16 - offset;

            for (int newIndex = split; newIndex < 16; newIndex++)
            {
                // A space is placed before every nibble boundary except the first printed nibble.
                if (newIndex != split && newIndex % 4 == 0)
                {
                    sb.Append(" ");
                }

                if (newIndex < index)
                {
                    sb.Append("0");
                }
                else
                {
                    sb.Append(binaryChars[newIndex]);
                }
            }

            return string.Format("({0})", sb.ToString());
        }

        /// <summary>
        /// Formats the raw hexadecimal string to formatted display hexadecimal string. Eg. XXXX => (0x XXXX)
        /// </summary>
        /// <param name="hex">The hexadecimal string.</param>
        /// <returns>The formatted hexadecimal string.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatRawHexStringToFormattedHexString(string hex)
        {
            if (hex == null)
            {
                throw new ArgumentNullException("hex");
            }

            if (!Regex.IsMatch(hex,@"^[0-9a-fA-F]+$"))
            {
                throw new InvalidOperationException("The input string does not contain only hexadecimal character.");
            }

            return string.Format("(0x {0})", hex);
        }

        /// <summary>
        ///     Assume projectValue is from project file, check if an equipment value is match to it within the difference tolerance in percent.
        /// </summary>
        /// <param name = "valueX">Program value.</param>
        /// <param name = "valueY">Equipment value.</param>
        /// <returns>True when projectValue is matched to equipmentValue within the difference tolerance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqualWithTolerance(double valueX, double valueY)
        {
            try
            {
                if (valueX == valueY)
                {
                    return true;
                }
                // Here the difference is relative to valueY, the equipment value. A zero valueY
                // with a nonzero valueX gives infinity, which is never below the tolerance, so the
                // result is false.
                if (Math.Abs(Math.Abs(valueX - valueY) / Math.Abs(valueY) * 100) < DifferenceTolerance)
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        ///     Return a double rounded value.
        /// </summary>
        /// <param name = "value">Original value.</param>
        /// <returns>Rounded value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Round(this double value)
        {
            if (double.IsNaN(value))
            {
                throw new ArgumentException("Value is not a number");
            }

            double absoluteValue = Math.Abs(value);

            // The number of decimal places shrinks as the magnitude grows. For example, 1234.5678
            // becomes 1234.57, 12.345678 becomes 12.346, and 0.0123456 becomes 0.01235.
            if (absoluteValue > 1000)
            {
                return Math.Round(value, 2);
            }

            if (absoluteValue > 10)
            {
                return Math.Round(value, 3);
            }

            if (absoluteValue > 0.001)
            {
                return Math.Round(value, 5);
            }

            // Magnitudes at or below 0.001, including 0, keep eight decimal places.
            return Math.Round(value, 8);
        }

        /// <summary>
        ///     Convert object to invariant string.
        /// </summary>
        /// <param name = "value">The value to convert.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToString(object value)
        {
            // Null becomes an empty string rather than throwing. Other values use the invariant
            // culture, so decimal separators do not depend on the user's locale.
            return value == null
                       ? string.Empty
                       : TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
        }

        /// <summary>
        ///     Assume both of valueX and valueY are value of the same type.
        /// </summary>
        /// <param name = "valueX">The value to compare.</param>
        /// <param name = "valueY">The value that used to compare.</param>
        /// <returns>True when same value with tolerence, otherwise false. That's it.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryCompareWithRound(object valueX, object valueY)
        {
            try
            {
                var dLeft = Convert.ToDouble(valueX, CultureInfo.InvariantCulture);
                var dRight = Convert.ToDouble(valueY, CultureInfo.InvariantCulture);

                // Both arguments are converted to double with the invariant culture. Values that
                // cannot be converted fall back to an ordinal, culture-invariant comparison.
                return CompareWithRound(dLeft, dRight);
            }
            catch (Exception)
            {
                return Comparer.DefaultInvariant.Compare(valueX, valueY) == 0;
            }
        }

        /// <summary>
        ///     Assume both of valueX and valueY are value of the same type.
        /// </summary>
        /// <param name = "valueX">The value to compare.</param>
        /// <param name = "valueY">The value that used to compare.</param>
        /// <returns>True when same value, otherwise false. That's it.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryCompareWithTolerance(object valueX, object valueY)
        {
            try
            {
                var dLeft = Convert.ToDouble(valueX, CultureInfo.InvariantCulture);
                var dRight = Convert.ToDouble(valueY, CultureInfo.InvariantCulture);

                // The second argument serves as the reference value for the percentage.
                return IsEqualWithTolerance(dLeft, dRight);
            }
            catch (Exception)
            {
                return Comparer.DefaultInvariant.Compare(valueX, valueY) == 0;
            }
        }

		/// <summary>
		/// Converts the bytes to megabytes.
		/// </summary>
		/// <param name="bytes">The bytes.</param>
		/// <returns>The size in megabytes.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ConvertBytesToMegabytes(this long bytes)
		{
			// The division is done in single precision and then widened to double. For example,
			// 1048576 bytes gives 1.0.
			return (bytes / 1024f) / 1024f;
		}
    }
}
