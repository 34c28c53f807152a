namespace Core.Lib.Converters
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Class to support <see cref="uint"/> values conversion.
    /// </summary>
    public static class UIntConverter
    {
        /// <summary>
        /// Converts <see cref="uint"/> value to binary string.
        /// </summary>
        /// <param name="intAsString">Value for conversion.</param>
        /// <returns>String binary representation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToBinary(string intAsString)
        {
            if (string.IsNullOrWhiteSpace(intAsString))
            {
                return string.Empty;
            }

            // Parsed as Int64, so negative values are accepted and come out as 64-bit two's
            // complement, for example "-1" giving 64 ones.
            return ToBinary(Convert.ToInt64(intAsString.Trim()));
        }

        /// <summary>
        /// Converts <see cref="UInt64"/> value to binary string.
        /// </summary>
        /// <param name="value">Value for conversion.</param>
        /// <returns>String binary representation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToBinary(ulong value)
            => ToBinary((long)value);

        /// <summary>
        /// Converts <see cref="Int64"/> value to binary string.
        /// </summary>
        /// <param name="value">Value for conversion.</param>
        /// <returns>String binary representation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToBinary(long value)
            => Convert.ToString(value, 2);

        /// <summary>
        /// Tries to convert string value to the binary string and safe to the <paramref name="result"/>, if success.
        /// </summary>
        /// <param name="intAsString">Integer string value.</param>
        /// <param name="result">Convertion result.</param>
        /// <returns>True, if succeful.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryParseToBinary(string intAsString, out string result)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(intAsString))
                {
                    // Every failure path leaves result empty rather than null.
                    result = string.Empty;

                    return false;
                }

                // Text outside the Int64 range or non-numeric text throws and ends in the catch.
                result = ToBinary(intAsString);
                return true;
            }
            catch
            {
                result = string.Empty;
                return false;
            }
        }
    }
}
