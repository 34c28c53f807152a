/*
 * Extends the channel/node board identifier with a name, reading and writing text shaped like
 * "Name [64/2]". IsValid and Parse use the same DriveChannelNodeRegex, so Parse can split any
 * string IsValid accepts into name, channel and node groups. ToString writes that layout back.
 */
using System;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    public partial class FullOpcBoardIdentifier : OpcBoardIdentyfier
    {
        private readonly string _name;

        public virtual string Name { get { return _name; } }

        /// <summary>
        /// Check if string is valid FullOpcBoardIdentyfier
        /// </summary>
        /// <param name="identyfier">string like Replay Module [64/2]</param>
        /// <returns>true if valid otherwise false</returns>
        public static new bool IsValid(string identyfier)
        {
            return DRAVEVIO.CommonUtils.DriveConnectivityRegexes.DriveChannelNodeRegex.IsMatch(identyfier);
        }

        /// <summary>
        /// Hides the base Parse with new, so which Parse runs depends on the static type named at
        /// the call site.
        /// </summary>
        public static new FullOpcBoardIdentifier Parse(string fullIdentifier)
        {
            if (fullIdentifier == null)
            {
                throw new ArgumentNullException(nameof(fullIdentifier));
            }

            Match matches = DRAVEVIO.CommonUtils.DriveConnectivityRegexes.DriveChannelNodeRegex.Match(fullIdentifier);

            if (!matches.Success)
            {
                throw new ArgumentException(@"Given string does not match OpcBoard format (<Name> [<ChanneNo>/<NodeNo>])", nameof(fullIdentifier));
            }

            // Each group is trimmed, so spaces around the name or numbers are dropped; int.Parse
            // throws OverflowException if a matched number does not fit in an int.
            var name = matches.Groups["name"].Value.Trim();
            var channelId = matches.Groups["channel"].Value.Trim();
            var nodeId = matches.Groups["node"].Value.Trim();

            return new FullOpcBoardIdentifier(name, int.Parse(channelId), int.Parse(nodeId));
        }

        public override string ToString()
        {
            return string.Format(@"{0} [{1}/{2}]", this.Name, this.ChannelNumber, this.NodeNumber);
        }
    }
}
