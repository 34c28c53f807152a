namespace DRAVEVIO.CommonUtils
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Patterns for channel, drive and data-binding paths. Every pattern is anchored with ^ and $,
    /// so a match must cover the whole string.
    /// </summary>
    public static class DriveConnectivityRegexes
    {
        /// <summary>An OPC board identifier "64/2": channel/node, or "{ch64}\{n2}" as the parameter and drive addresses build it.</summary>
        public const string OPCBoardChannelNodeString = @"^\s*((?<channel>\d+)\s*/\s*(?<node>\d+)|\{ch(?<channel>\d+)\}\\\{n(?<node>\d+)\})\s*$";

        public static readonly Regex ChannelNodeRegex;

        public static readonly Regex DriveChannelNodeRegex;

        public static readonly Regex ProjectConfigurationRelativeChannelNodeRegex;

        public static readonly Regex RelativeOpcDataBindingRegex;

        static DriveConnectivityRegexes()
        {
            ProjectConfigurationRelativeChannelNodeRegex = new Regex(@"^~\\(?<channelName>[^\\]+)$");
            ChannelNodeRegex = new Regex(@"^\\Channels\\(?<channelName>[^\\]+)$");
            // The channel identifier is the prefix with a digit from 1 to 4 and an alphanumeric
            // name. The device path is zero or more backslash segments, so a bare identifier also
            // matches. A drive's name gives its name, channel and node, which FullOpcBoardIdentifier
            // reads: "Name [64/2]" as that identifier writes it, or "Name (64.2)" as the OPC drive names itself.
            DriveChannelNodeRegex = new Regex(@"^(?<channelIdentifier>DRAVEVIO\.DriveOpcDa\.[1-4]\.[a-zA-Z0-9]+)(?<devicePath>(\\[^\\]+)*)$|^(?<name>.*?)\s*(\[\s*(?<channel>\d+)\s*/\s*(?<node>\d+)\s*\]|\((?<channel>\d+)\.(?<node>\d+)\))$");

            // Two or three dot-free parts separated by dots. The member name is optional, and a
            // fourth part makes the match fail.
            RelativeOpcDataBindingRegex = new Regex(@"^(?<equipmentIdentifier>[^\.]+)\.(?<dataStructureName>[^\.]+)(\.(?<memberName>[^\.]+))?$");
        }
    }
}
