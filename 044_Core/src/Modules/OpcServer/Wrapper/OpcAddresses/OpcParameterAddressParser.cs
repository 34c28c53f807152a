/*
 * Reads the group and index numbers from an address of the form $Parameter(group, index),
 * returning false instead of throwing.
 */
namespace Core.Modules.OpcServer.Wrapper.OpcAddresses
{
    using System;
    using System.Text.RegularExpressions;
    public static class OpcParameterAddressParser
    {
        /// <summary>
        /// Anchored at both ends, so any text around the parenthesised pair makes the match fail.
        /// </summary>
        private static readonly Regex ParameterRegex = new Regex(@"^\$Parameter\(\s*(?<Group>[0-9]*)\s*,\s*(?<Index>[0-9]*)\s*\)$", RegexOptions.Compiled);

        public static bool TryParse(string address, out int group, out int index)
        {
            group = 0;
            index = 0;

            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            var match = ParameterRegex.Match(address);

            if (!match.Success)
            {
                return false;
            }

            var groupValue = match.Groups["Group"]?.Value?.Trim();

            var indexValue = match.Groups["Index"]?.Value?.Trim();

            // Digit runs may be empty or too large for int, as in "$Parameter(,5)"; int.TryParse
            // then fails and false is returned.
            return int.TryParse(groupValue, out group) && int.TryParse(indexValue, out index);
        }
    }
}
