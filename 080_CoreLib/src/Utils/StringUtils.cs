/*
 * Turns loosely formatted text into typed values and classifies strings as booleans, hyperlinks or
 * file links. Boolean recognition rests on two whitespace-tolerant, case-insensitive regular
 * expressions built once in the static constructor and shared by every boolean helper. The numeric
 * parsers treat "true" and "false" as 1 and 0 and accept a comma as the decimal mark. Several of
 * them fall back to the binary and hex converters when ordinary parsing fails. Link helpers try
 * the file-prefix regex before asking System.Uri for an absolute URI.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Core.Lib.Converters;

namespace Core.Lib.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Matches a whole string that is "on", "true" or "-1" in any case, with optional
        /// surrounding whitespace.
        /// </summary>
        private static readonly Regex OnRegex;
        /// <summary>
        /// Matches "off", "false" or "0" in any case, with optional surrounding whitespace; "1"
        /// matches neither pattern.
        /// </summary>
        private static readonly Regex OffRegex;
        /// <summary>
        /// Captures a named "path" group after a leading prefix alternative; IsFileLink and
        /// ParseFileLink consult it before falling back to Uri parsing.
        /// </summary>
        private static readonly Regex UriFileRegex;

        /// <summary>
        /// Tries Convert.ChangeType first; only on FormatException or OverflowException does it
        /// retry binary, then hex, then current-culture double parsing, so the result can be a
        /// boxed uint or double whatever type was requested; any other exception, or a failed
        /// fallback, is rethrown unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ChangeType(string value, Type type, CultureInfo info)
        {
            try
            {
                return Convert.ChangeType(value, type, info);
            }
            catch (Exception exc)
            {
                if (exc is FormatException || exc is OverflowException)
                {
                    uint outputValue;

                    if (BinaryConverter.TryParseFromBinary(value, out outputValue))
                    {
                        return outputValue;
                    }

                    if (HexConverter.TryParseFromHex(value, out outputValue))
                    {
                        return outputValue;
                    }

                    double result;

                    if (double.TryParse(value, out result))
                    {
                        return result;
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Dispatches on the target type to the parsers below and returns null instead of throwing
        /// when any conversion fails, so callers cannot tell bad input from a legitimate null
        /// result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object CovertTo(Type targetType, string strValue)
        {
            var retVal = default(object);

            try
            {
                if (targetType == typeof(bool))
                {
                    retVal = ParseBoolean(strValue);
                }
                else if (targetType == typeof(double))
                {
                    retVal = ParseDouble(strValue);
                }
                else if (targetType == typeof(float))
                {
                    retVal = Convert.ToSingle(ParseDouble(strValue));
                }
                else if (targetType == typeof(int))
                {
                    retVal = ParseInteger(strValue);
                }
                else if (targetType == typeof(short))
                {
                    retVal = ParseInteger(strValue);
                }
                else if (targetType == typeof(uint))
                {
                    retVal = ParseUnsignedInteger32(strValue);
                }
                else if (targetType == typeof(ushort))
                {
                    retVal = ParseUnsignedInteger16(strValue);
                }
                else
                {
                    // Any other type goes through its TypeDescriptor converter using the invariant
                    // culture.
                    retVal = TypeDescriptor.GetConverter(targetType)
                                           .ConvertFromInvariantString(strValue);
                }
            }
            catch (Exception)
            {
                retVal = null;
            }

            return retVal;
        }

        /// <summary>
        /// True only when the text matches one of the on/off patterns; null or empty gives false
        /// rather than throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsBoolean(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            return OffRegex.IsMatch(text) ||
                   OnRegex.IsMatch(text);
        }

        /// <summary>
        /// Whitespace-only input is rejected first; otherwise a match of the trimmed value against
        /// the file regex wins, and only then is the untrimmed value parsed as an absolute URI with
        /// the file scheme.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsFileLink(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            if (UriFileRegex.IsMatch(value.Trim()))
            {
                return true;
            }

            if (!Uri.TryCreate(value, UriKind.Absolute, out Uri uri))
            {
                return false;
            }

            return uri.Scheme == Uri.UriSchemeFile;
        }

        /// <summary>
        /// Counts http, https and file URIs as hyperlinks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHyperlink(this string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            if (!Uri.TryCreate(value, UriKind.Absolute, out Uri uri))
            {
                return value.StartsWith("www.") && ($"https://{value}").IsHyperlink();
            }

            return uri.Scheme == Uri.UriSchemeHttp ||
                   uri.Scheme == Uri.UriSchemeHttps ||
                   uri.Scheme == Uri.UriSchemeFile;
        }

        /// <summary>
        /// Returns the number of bytes the string takes in UTF-8, not its character count; for
        /// example "é" is one char but 2 bytes, and null or empty gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int LengthInBytesUTF8(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            return Encoding.UTF8.GetByteCount(value);
        }

        /// <summary>
        /// Null or empty counts as false; text matching neither pattern, such as "1" or "yes",
        /// throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ParseBoolean(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            if (OffRegex.IsMatch(text))
            {
                return false;
            }
            
            if (OnRegex.IsMatch(text))
            {
                return true;
            }

            throw new FormatException("text has invalid format");
        }

        /// <summary>
        /// Accepts blank text (0), "true"/"false" (1/0), "0x" hex and "b'" binary prefixes, and
        /// otherwise invariant-culture double text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDouble(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0f;
            }

            if (string.Compare("false", text.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 0;
            }

            var value = default(string);

            if (string.Compare("true", text.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 1;
            }

            // Every comma becomes the invariant decimal point, so "1,5" parses as 1.5 and "1,000"
            // as 1.0; this replaced, trimmed value is used for all later checks.
            value = text.Trim()
                        .Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);

            // The exact string "-Infinity" maps to 0 rather than negative infinity.
            if (value == "-Infinity")
            {
                return 0;
            }

            try
            {
                // If a prefixed value fails its converter, control falls through to double.Parse,
                // which throws and reaches the binary/hex retry in the catch block.
                if (value.StartsWith("0x"))
                {
                    var sharedUintData = default(uint);

                    if (HexConverter.TryParseFromHex(value, out sharedUintData) == true)
                    {
                        return sharedUintData;
                    }
                }
                else if (value.StartsWith("b'"))
                {
                    var sharedUintData = default(uint);

                    if (BinaryConverter.TryParseFromBinary(value, out sharedUintData) == true)
                    {
                        return sharedUintData;
                    }
                }

                return double.Parse(value, CultureInfo.InvariantCulture);
            }
            catch (Exception exc)
            {
                // Only format and overflow errors get the binary-then-hex retry; everything else,
                // or a retry that also fails, is rethrown.
                if (exc is FormatException || exc is OverflowException)
                {
                    var sharedUintData = default(uint);

                    if (BinaryConverter.TryParseFromBinary(value, out sharedUintData) == true)
                    {
                        return sharedUintData;
                    }

                    if (HexConverter.TryParseFromHex(value, out sharedUintData) == true)
                    {
                        return sharedUintData;
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Returns an empty string for anything IsFileLink rejects; otherwise prefers the regex
        /// "path" group and falls back to the URI's LocalPath.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ParseFileLink(this string value)
        {
            if (!value.IsFileLink())
            {
                return string.Empty;
            }

            // Regex.Match never returns null, so a failed match shows up as an empty "path" group,
            // which leads to the Uri fallback.
            var match = UriFileRegex.Match(value.Trim());

            if (match != null)
            {
                if (!string.IsNullOrEmpty(match.Groups["path"].Value))
                {
                    return match.Groups["path"].Value;
                }
            }

            if (!Uri.TryCreate(value, UriKind.Absolute, out Uri uri))
            {
                return string.Empty;
            }

            return uri.LocalPath;
        }

        /// <summary>
        /// Blank text gives 0 and "true"/"false" give 1/0; anything else is parsed as a double and
        /// truncated toward zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ParseInteger(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }

            if (string.Compare("true", text.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 1;
            }

            if (string.Compare("false", text.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 0;
            }

            // The current culture's decimal separator is swapped for the invariant one before
            // parsing, so under a culture using a comma "3,7" becomes "3.7" and returns 3; the
            // cast does not round.
            return (int)double.Parse(text.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Blank text gives 0 and "true"/"false" give 1/0; text containing "0x" anywhere is read as
        /// hex, and values outside 0–65535 throw OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort ParseUnsignedInteger16(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }

            if (string.Compare("true", text.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 1;
            }

            if (string.Compare("false", text.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 0;
            }

            if (text.Contains("0x"))
            {
                // The "0x" prefix is removed and the rest is read as hex digits.
                return ushort.Parse(text.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            // Non-hex text is parsed with the current culture's number format.
            return ushort.Parse(text);
        }

        /// <summary>
        /// Same rules as the 16-bit version over the uint range; every "0x" occurrence is stripped
        /// before hex parsing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint ParseUnsignedInteger32(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return 0;
            }

            if (string.Compare("true", text.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 1;
            }

            if (string.Compare("false", text.Trim(), StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 0;
            }

            if (text.Contains("0x"))
            {
                // The "0x" prefix is removed and the rest is read as hex digits.
                return uint.Parse(text.Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            // Plain decimal text is parsed with the current culture and throws on bad format or
            // overflow.
            return uint.Parse(text);
        }

        /// <summary>
        /// Null or whitespace text sets uri to null and returns false without calling
        /// Uri.TryCreate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseAbsoluteUri(string text, out Uri uri)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                uri = null;
                return false;
            }

            if (!Uri.TryCreate(text, UriKind.Absolute, out uri))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts a non-null object with ToString and delegates to the string overload; uri is
        /// null whenever the result is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseAbsoluteUri(object value, out Uri uri)
        {
            uri = null;

            if (value == null)
            {
                return false;
            }

            return TryParseAbsoluteUri(value.ToString(), out uri);
        }

        /// <summary>
        /// Text must not be null, because Regex.IsMatch throws ArgumentNullException on null;
        /// unmatched text returns false with result set to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseBoolean(string text, out bool result)
        {
            if (OnRegex.IsMatch(text))
            {
                result = true;
                return true;
            }

            if (OffRegex.IsMatch(text))
            {
                result = false;
                return true;
            }

            result = false;
            return false;
        }

        /// <summary>
        /// Tries the exact format under the invariant culture, treating unzoned times as local,
        /// before falling back to a lenient parse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseDate(string dateString, string dateFormat, out DateTime output)
        {
            if (DateTime.TryParseExact(dateString, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out output))
            {
                return true;
            }

            // The fallback uses the current culture and ignores dateFormat, so text in other
            // formats can still succeed.
            if (DateTime.TryParse(dateString, out output))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the exact invariant-culture format is accepted, with unzoned times assumed local.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseDateExact(string dateString, string dateFormat, out DateTime output)
        {
            if (DateTime.TryParseExact(dateString, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out output))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Null or empty returns false; commas become decimal points before parsing, so "2,5"
        /// yields 2.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseDouble(this string text, out double result)
        {
            if (string.IsNullOrEmpty(text))
            {
                result = 0.0;
                return false;
            }

            var value = text.Trim()
                            .Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);

            // "-Infinity" counts as a successful parse whose value is 0.
            if(value == "-Infinity")
            {
                result = 0.0;
                return true;
            }

            // NumberStyles.Any also admits thousands separators, currency symbols and exponents;
            // whitespace-only input trims to "" and fails here.
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// Builds the shared regexes once per application domain, before any member of this class
        /// runs.
        /// </summary>
        static StringUtils()
        {
            OnRegex = new Regex(@"^\s*(on|true|-1)\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            OffRegex = new Regex(@"^\s*(off|false|0)\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            UriFileRegex = new Regex(@"^(file:\/\/|​)(?<path>.*)$");
        }
    }
}
