namespace Core.Modules.OpcServer.Wrapper.OpcAddresses
{
    using System;
    using System.Text.RegularExpressions;


    /// <summary>
    /// Parses strings to extract
    /// </summary>
    public class OpcAddressParser
    {
        #region Static fields

        /// <summary>
        /// Pattern of a drive address with channel and node.
        /// </summary>
        private static readonly Regex ParseRegex = new Regex(@"[\$](Drive)\(\s*(?<Channel>[0-9]*)\s*,\s*(?<Node>[0-9]*)\s*\)", RegexOptions.Compiled);

        #endregion

        #region Static methods

        #region ToDriveAddress

        /// <summary>
        /// Build a Drive Command string.
        /// </summary>
        /// <param name="channel">Channel of Drive.</param>
        /// <param name="node">Address of Drive.</param>
        /// <returns>Drive Address String.</returns>
        public static string ToDriveAddress(int channel, int node)
        {
            // Same layout the drive pattern accepts, e.g. channel 2, node 5 gives "$Drive(2,5)".
            return string.Format("$Drive({0},{1})", channel, node);
        }

        #endregion

        #region TryParse

        /// <summary>
        /// Gets channel and node of a drive from a drive command string. 
        /// </summary>
        /// <param name="address">Drive command string to parse.</param>
        /// <param name="channel">Drive channel.</param>
        /// <param name="node">Drive node.</param>
        /// <returns>True when parsing is successful, false otherwise.</returns>
        public static bool TryParse(string address, out int channel, out int node)
        {
            channel = 0;
            node = 0;

            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            // The pattern is unanchored, so a drive address inside a longer string also matches.
            var match = ParseRegex.Match(address);
            if (!match.Success)
            {
                return false;
            } 

            var channelAsString = match.Groups["Channel"]?.Value?.Trim();
            var nodeAsString = match.Groups["Node"]?.Value?.Trim();
            // Digit runs too long for an int fail here rather than throwing.
            return int.TryParse(channelAsString, out channel) && int.TryParse(nodeAsString, out node);
        }
        #endregion

        /// <summary>
        /// Braced form "{channel}name" or "{channel}{node}name"; text before the first brace is
        /// ignored.
        /// </summary>
        public static bool TryParse(string opcAddress, out int driveChannel, out int driveNode, out string itemName)
        {
            driveChannel = 0;
            driveNode = 0;
            itemName = string.Empty;

            if (string.IsNullOrWhiteSpace(opcAddress))
            {
                return false;
            }

            // "{2}{5}Speed" splits into "", "2", "", "5", "Speed"; "{2}Speed" into "", "2",
            // "Speed".
            var splittedArray = opcAddress.Split(new[] { '{', '}' });
            if (splittedArray.Length < 3)
            {
                return false;
            }
            // int.TryParse allows surrounding spaces and a sign, so "{ -1 }" is accepted.
            if (!int.TryParse(splittedArray[1], out var channel))
            {
                return false;
            }

            if (splittedArray.Length == 3)
            {
                driveChannel = channel;
                // -1 marks an address that carries no node.
                driveNode = -1;
                itemName = splittedArray[2];
                return true;
            }
            // With four parts the node brace is unclosed, e.g. "{2}{5".
            if (splittedArray.Length < 5)
            {
                return false;
            }
            if (!int.TryParse(splittedArray[3], out int node))
            {
                return false;
            }

            driveChannel = channel;
            driveNode = node;
            // Parts after index 4 are ignored, so extra braced text after the name is dropped.
            itemName = splittedArray[4];
            return true;
        }

        /// <summary>
        /// Returns null on any failure instead of an address with default values.
        /// </summary>
        public static OpcAddress TryParse(string opcAddress)
        {
            return TryParse(opcAddress, out int driveChannel, out int driveNode, out string itemName) == true ?
                   new OpcAddress(driveChannel, driveNode, itemName) : null;
        }

        #endregion

    }    
}
