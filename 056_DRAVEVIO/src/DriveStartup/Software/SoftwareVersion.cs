namespace DRAVEVIO.DriveStartup.Software
{
    using System;
    using System.Text.RegularExpressions;
    using global::Core.Lib.Extensions;

    /// <summary>
    /// Helper class to manage software related information
    /// </summary>
    public sealed class SoftwareVersion
    {
        /// <summary>
        /// Regular expression to perform version validation
        /// </summary>
        private static readonly Regex RegexInstance = new Regex(@"^[p-sP-S\d]\d\.\d\d\.?\d*\.?\d*\S*\s*$");

        /// <summary>
        /// Parses Software Type from version
        /// </summary>
        /// <param name="swVersion">A version to be parsed</param>
        /// <returns>Firmware type part of the Version</returns>
        /// <exception cref="ArgumentException">Is thrown when the provided version is invalid</exception>
        public static string ExtractSwType(string swVersion)
        {
            if (!IsValid(swVersion))
            {
                throw new ArgumentException(swVersion + " :: Software version is invalid", nameof(swVersion));
            }

            // The regex guarantees at least two leading characters, a letter p-s or a digit
            // followed by a digit, so Substring cannot run past the end. For "P1.23.4" this
            // returns "P1".
            return swVersion.Substring(0, 2);
        }

        /// <summary>
        /// Validates the version is correct
        /// </summary>
        /// <param name="swVersion">Version to validate</param>
        /// <returns><see langword="true"/> when version is valid; <see langword="false"/> otherwise</returns>
        public static bool IsValid(string swVersion)
        {
            // Null or empty returns false instead of reaching the regex, which throws on null.
            if (swVersion.IsNullOrEmpty())
            {
                return false;
            }

            return RegexInstance.IsMatch(swVersion);
        }
    }
}
