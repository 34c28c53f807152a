namespace Core.Lib.Converters
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;

    using Extensions;

    /// <summary>
    /// Class to support <see cref="uint"/> values conversion.
    /// </summary>
    public static class HexConverter
    {
        /// <summary>
        /// Prefix for hex number.
        /// </summary>
        public const string Prefix = "0x";

        /// <summary>
        /// Matches only text that starts with 0x or 0X followed by at least one hex digit, with no
        /// spaces; ToHex output such as "0x 1F" does not match.
        /// </summary>
        private static readonly Regex ValidHexPattern;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static HexConverter()
         => ValidHexPattern = new Regex(@"^0[xX][0-9a-fA-F]+$", RegexOptions.Compiled);

        /// <summary>
        /// Checks if the string contains a valid uint value as hexadecimal.
        /// </summary>
        /// <param name="hexAsString">String hexadecimal representation.</param>
        /// <returns>True, if string has correct representation of hexadecimal value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsProperFormat(string hexAsString)
             => ValidHexPattern.IsMatch(hexAsString);

        /// <summary>
        /// Converts <see cref="uint"/> value to hex string.
        /// </summary>
        /// <param name="value">Value for conversion.</param>
        /// <returns>String hex representation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHex(this uint value)
             => ((int)value).ToHex();

        /// <summary>
        /// Converts <see cref="int"/> value to hex string.
        /// </summary>
        /// <param name="value">Value for conversion.</param>
        /// <returns>String hex representation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHex(this int value)
             => string.Format(
                     "{0} {1:X}",
                     Prefix,
                     value);

        /// <summary>
        /// Converts <see cref="uint"/> value string to hex string.
        /// </summary>
        /// <param name="intAsString">String value for conversion.</param>
        /// <returns>String hex representation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHex(this string intAsString)
        {
            // Null, empty or whitespace input gives an empty string rather than an exception.
            if (string.IsNullOrWhiteSpace(intAsString))
            {
                return string.Empty;
            }

            // The text must be a decimal value in uint range; Convert.ToUInt32 throws on
            // non-numeric or overflowing input, for example "4294967296".
            return ToHex(Convert.ToUInt32(intAsString));
        }

        /// <summary>
        /// Converts string hex representation to <see cref="uint"/> value.
        /// </summary>
        /// <param name="hexAsString">String hex value for conversion.</param>
        /// <returns>Converted value.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint ToUInt32(this string hexAsString)
        {
            // Null, empty or whitespace input reads as 0, so it cannot be told apart from "0x0".
            if (string.IsNullOrWhiteSpace(hexAsString))
            {
                return 0;
            }

            // Stripping all whitespace lets ToHex output such as "0x 1F" parse back, giving 31.
            string dataTrim = hexAsString.RemoveWhiteSpaces();
            // Text made only of whitespace is already caught above, so this check only guards
            // against RemoveWhiteSpaces returning empty.
            if (string.IsNullOrWhiteSpace(dataTrim))
            {
                return 0;
            }

            // 0x was ignored.
            return Convert.ToUInt32(dataTrim, 16);
        }

        /// <summary>
        /// Tries to convert hex string value to <see cref="uint"/> value.
        /// </summary>
        /// <param name="hexAsString">Hex string value.</param>
        /// <param name="result">Convertion result.</param>
        /// <returns>True, if succeful.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseFromHex(string hexAsString, out uint result)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(hexAsString))
                {
                    result = 0;

                    return false;
                }

                // Rejects anything without the prefix, so plain "1F" fails here although ToUInt32
                // itself would accept it.
                if (!ValidHexPattern.IsMatch(hexAsString))
                {
                    result = 0;

                    return false;
                }

                // More than eight hex digits makes Convert.ToUInt32 throw an overflow, which the
                // catch turns into false.
                result = ToUInt32(hexAsString);
                return true;
            }
            catch
            {
                // Every failure path leaves result at 0, so callers can read it without checking
                // the return value.
                result = 0;

                return false;
            }
        }

        /// <summary>
        /// Tries to convert string value to the hex string and safe to the <paramref name="result"/>, if success.
        /// </summary>
        /// <param name="intAsString">Hex string value.</param>
        /// <param name="result">Convertion result.</param>
        /// <returns>True, if succeful.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseToHex(string intAsString, out string result)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(intAsString))
                {
                    // Failure reports null here, unlike UIntConverter, which reports an empty
                    // string.
                    result = null;

                    return false;
                }

                // A negative or non-numeric decimal string throws inside ToHex and ends in the
                // catch.
                result = intAsString.ToHex();
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }
    }
}
