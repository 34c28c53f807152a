/*
 * Extension helpers for strings and numbers: reshaping decimal text, cutting and wrapping text,
 * formatting values as hex or fixed decimals, and testing text against number and placeholder
 * patterns. Most methods are independent and keep no state between calls. The two static regexes
 * are built once and shared by the integer and number checks. Line wrapping chains a private
 * generic splitter into an aggregation over a small private accumulator.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Core.Lib.BaseClass;
using Core.Lib.Utils;

namespace Core.Lib.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Anchored at both ends, so the whole string must be a number: ".5", "-1e10" and "+3.0"
        /// match, while "5." and "1,5" do not.
        /// </summary>
        private static readonly Regex DecimalPattern = new Regex(@"^[-+]?[0-9]*\.?[0-9]+([eE][-+]?[0-9]+)?$");
        /// <summary>
        /// Optional sign then digits only, with no length limit, so values too large for any
        /// integer type still match.
        /// </summary>
        private static readonly Regex IntegerPattern = new Regex(@"^[-+]?[0-9]+$");

        /// <summary>
        /// Text of a hidden string by its id, through the obfuscator runtime's lookup (not in the tree: its
        /// stand-in gives no text).
        /// </summary>
        public static string getTxtFor(int id)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }

        /// <summary>
        /// Truncates rather than rounds the fractional part, or pads it with zeros, to exactly the
        /// given count of digits.
        /// </summary>
        public static string AddDecimals(this string str, int decimals)
        {
            int lenDelta = 0;
            string value;

            if (str == null)
            {
                return null;
            }

            try
            {
                string[] valArr = str.Split('.');

                if (decimals == 0)
                {
                    // Zero decimals keeps only the text before the first dot, with no rounding.
                    value = valArr[0];
                    return value;
                }

                // "3.14159" with 2 removes the last 3 of 5 digits, giving "3.14". "3.1" with 3
                // goes to the padding branch and gives "3.100". Text after a second dot is
                // dropped.
                if (valArr[1].Length >= decimals)
                {
                    lenDelta = valArr[1].Length - decimals;
                    value = valArr[1].Remove(decimals, lenDelta);
                }
                else
                {
                    value = valArr[1];
                    for (int i = 0; i < decimals - valArr[1].Length; i++)
                    {
                        value += "0";
                    }
                }

                value = valArr[0] + "." + value;
            }
            catch (Exception)
            {
                // Text with no dot has no second part and fails on the index, and negative
                // decimals fail in Remove; either way the input comes back unchanged.
                value = str;
            }

            return value;
        }

        public static string Before(this string value, string arg)
        {
            int posA;

            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (string.IsNullOrEmpty(arg))
            {
                return value;
            }

            // The one-argument string IndexOf compares using the current culture.
            posA = value.IndexOf(arg);

            return posA == -1 ? value : value.Substring(0, posA);
        }

        /// <summary>
        /// Adds a line break before any word that would push the line's letter count past the
        /// limit. The count leaves out the joining spaces, so "aa bb cc" with a limit of 4 gives
        /// "aa bb ", a line break, then "cc ". The output always ends with a space, and a first
        /// word longer than the limit is preceded by a line break.
        /// </summary>
        public static string BrakeIntoLines(this string source, int maxCharacters)
        {
            return ((IEnumerable<char>)source)
            .Split(Char.IsWhiteSpace)
            .Aggregate(
                new LineAccumulator(),
                (acc, next) =>
                {
                    if (acc.CharCount + next.Count > maxCharacters)
                    {
                        acc.StringBuilder.Append(Environment.NewLine);
                        acc.CharCount = 0;
                    }
                    acc.StringBuilder.Append(next.ToArray()).Append(" ");
                    acc.CharCount += next.Count;
                    return acc;
                })
            .StringBuilder.ToString();
        }

        /// <summary>
        /// The runs of items between separator items; empty runs are skipped.
        /// </summary>
        private static IEnumerable<List<T>> Split<T>(this IEnumerable<T> source, Func<T, bool> isSeparator)
        {
            // A fresh list is made after each yield, so a run handed to the caller is never
            // changed afterwards.
            var part = new List<T>();
            foreach (var item in source)
            {
                if (!isSeparator(item))
                {
                    part.Add(item);
                    continue;
                }

                // Several separators in a row, or one at the start, give no empty run.
                if (part.Count > 0)
                {
                    yield return part;
                    part = new List<T>();
                }
            }

            if (part.Count > 0)
            {
                yield return part;
            }
        }

        public static string Concat(this IEnumerable<string> source)
        {
            return (Concat(source, string.Empty));
        }

        public static string Concat(this IEnumerable<string> source, string separator)
        {
            return string.Join(separator, source.ToArray());
        }

        public static object ConvertTo(this string source, Type targetType)
        {
            return StringUtils.CovertTo(targetType, source);
        }

        public static double ConvertToDouble(this string value)
        {
            string valueStringMomaDot;
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // A comma is taken as the decimal separator and turned into the invariant culture's
            // one.
            valueStringMomaDot = value.Trim().Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);

            try
            {
                double number = double.Parse(valueStringMomaDot, CultureInfo.InvariantCulture);
                return number;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Each case gives that many digits after the point, rounded by the format, so 1.5f with 3
        /// gives "1.500". Counts above 9 or below 0 fall back to one digit.
        /// </summary>
        public static string ConvertToString(this float val, int decimals)
        {
            string valueString;

            switch (decimals)
            {
                case 0:
                    valueString = val.ToString("0.0", CultureInfo.InvariantCulture);
                    break;
                case 1:
                    valueString = val.ToString("0.0", CultureInfo.InvariantCulture);
                    break;
                case 2:
                    valueString = val.ToString("0.00", CultureInfo.InvariantCulture);
                    break;
                case 3:
                    valueString = val.ToString("0.000", CultureInfo.InvariantCulture);
                    break;
                case 4:
                    valueString = val.ToString("0.0000", CultureInfo.InvariantCulture);
                    break;
                case 5:
                    valueString = val.ToString("0.00000", CultureInfo.InvariantCulture);
                    break;
                case 6:
                    valueString = val.ToString("0.000000", CultureInfo.InvariantCulture);
                    break;
                case 7:
                    valueString = val.ToString("0.0000000", CultureInfo.InvariantCulture);
                    break;
                case 8:
                    valueString = val.ToString("0.00000000", CultureInfo.InvariantCulture);
                    break;
                case 9:
                    valueString = val.ToString("0.000000000", CultureInfo.InvariantCulture);
                    break;
                default:
                    valueString = val.ToString("0.0", CultureInfo.InvariantCulture);
                    break;
            }

            return valueString;
        }

        public static string ConvertToText(this List<ParameterBaseDTO> list)
        {
            string returnString = string.Empty;

            if (list != null)
            {
                foreach (var tmp in list)
                {
                    // Only ParameterDTO items are written, each by its own ToString and followed
                    // by CRLF; other item types are skipped, and a null list gives an empty
                    // string.
                    if (tmp is ParameterDTO parameterDTO)
                    {
                        returnString += parameterDTO + "\r\n";
                    }
                }
            }
            return returnString;
        }

        public static string EndWithDots(this string str, int maxLength = 30)
        {
            if (str == null) return "";

            // Longer text is cut to maxLength minus 4 characters before the three dots are added,
            // so with 10, "abcdefghijk" becomes "abcdef...", 9 characters.
            return str.Length > maxLength - 4 ? str.Substring(0, maxLength - 4) + "..." : str;
        }

        public static bool Equals(this string str, IList<string> compareValues)
        {
            // Ordinal, case-sensitive match against each value; a null list throws from Any.
            return compareValues.Any(q => string.Equals(str, q));
        }

        public static string EscapeFormatString(this string str)
        {
            if (str == null)
            {
                return null;
            }

            // Doubled braces are literal braces in composite formatting, so "{0}" becomes "{{0}}"
            // and survives string.Format unchanged.
            return str
                .Replace("{", "{{")
                .Replace("}", "}}");
        }

        /// <summary>
        /// Writes the value as lowercase hex, zero-padded to a multiple of four digits and grouped
        /// in fours. Negative or too large values throw from Convert.ToUInt32.
        /// </summary>
        public static string FormatHex(this object value)
        {
            string valueString;
            StringBuilder valueStringFormated;
            int neededLength;
            int byteCount;
            int insertIndex;

            valueString = Convert.ToString(Convert.ToUInt32(value), 16);

            // Rounds the digit count up to the next multiple of 4: 5 digits need 8.
            neededLength = (valueString.Length % 4) == 0 ? valueString.Length : ((valueString.Length / 4) * 4) + 4;

            valueStringFormated = new StringBuilder();
            valueStringFormated.Insert(0, valueString);

            while (valueStringFormated.Length < neededLength)
            {
                valueStringFormated.Insert(0, "0");
            }

            valueStringFormated.Insert(0, "0x");

            // The 3 subtracted covers the "0x" prefix and the leading group, which needs no space
            // before it. For 0x12345 the text is "0x00012345", 10 characters, so the count is 1.
            byteCount = (valueStringFormated.Length - 3) / 4;

            for (int i = 0; i < byteCount; i++)
            {
                // Works from the right end and subtracts i for spaces already inserted; in the
                // example the index is 6, giving "0x0001 2345".
                insertIndex = valueStringFormated.Length - ((i + 1) * 4) - i;
                valueStringFormated.Insert(insertIndex, " ");
            }

            return valueStringFormated.ToString();
        }

        public static string FormatToHex(this ushort value)
        {
            return string.Format("0x{0:X}", value);
        }

        public static string FormatToHex(this int value)
        {
            // No padding and uppercase digits; negative values print as their two's complement, so
            // -1 gives 0xFFFFFFFF.
            return string.Format("0x{0:X}", value);
        }

        public static bool IsExactMatch(this string source, string pattern)
        {
            // The pattern is inserted as regex syntax, not as literal text; a null source throws
            // from Regex.IsMatch.
            return Regex.IsMatch(source, "^" + pattern + "$");
        }

        public static bool IsFormattable(this string value)
        {
            if (value.IsNullOrEmpty())
            {
                return false;
            }
            // Only bare numbered placeholders count: "{0}" and "{{0}}" match, "{0:N2}" and
            // "{name}" do not.
            return Regex.Matches(value, @"{\d+}").Cast<Match>().Any();
        }

        public static bool IsInteger(this string source)
        {
            // Null input throws ArgumentNullException from Regex.Match.
            return IntegerPattern.Match(source).Success;
        }

        public static bool IsNotNullAndNotEmpty(this string source)
        {
            return !source.IsNullOrEmpty();
        }

        public static bool IsNullOrEmpty(this string source)
        {
            return string.IsNullOrEmpty(source);
        }

        public static bool IsNumber(this string source)
        {
            if (source.IsNullOrEmpty())
            {
                return false;
            }

            // Uses a dot as the decimal point, so "1,5" fails here even though ConvertToDouble
            // accepts it.
            return DecimalPattern.Match(source).Success;
        }

        public static string RemoveWhiteSpaces(this string source)
        {
            // Removes every Unicode whitespace character, including tabs and line breaks.
            return new string(source.Where(c => !Char.IsWhiteSpace(c)).ToArray());
        }

        public static string SpacesToUnderscores(this string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Trims before replacing, so outer whitespace is dropped. Each inner space becomes its
            // own underscore ("a  b" gives "a__b"), and tabs stay.
            return source.Trim().Replace(" ", "_");
        }

        public static string ToLowerCamelCase(this string source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(nameof(source));
            }

            // Whitespace-only text gives an empty string rather than being returned as is.
            if (string.IsNullOrWhiteSpace(source))
            {
                return string.Empty;
            }

            char[] result = source.ToCharArray();
            // Only the first character is lowered, using the current culture. A leading space is
            // left as it is, so nothing visible changes.
            result[0] = char.ToLower(result[0]);
            return new string(result);
        }

        /// <summary>
        /// Mutable state that the wrapping aggregation passes from word to word; the same instance
        /// is returned at each step.
        /// </summary>
        private class LineAccumulator
        {
            internal int CharCount;
            internal StringBuilder StringBuilder = new StringBuilder();
        }
    }
}
