using DRAVEVIO.Model.Project;

namespace DRAVEVIO.DriveStartup
{
    /// <summary>
    /// Names of the configuration items that the start-up wizard keeps about the drive and its package.
    /// </summary>
    public static class ConfigurationConstants
    {
        /// <summary>The boards found on the drive: "type~\channel" entries separated by ';'.</summary>
        public const string DetectedBoardsConfigurationItemName = "DetectedBoards";

        /// <summary>Stands between the package version and the position in a board identifier.</summary>
        public const string BoardIdPrefix = "Board";

        public const string ChannelName = ConfigurationItems.ChannelName;

        public const string FileType = "FileType";

        public const string FirmwareType = "Firmware.Type";

        public const string FirmwareVersion = "Firmware.Version";

        public const string PackageVersion = ConfigurationItems.PackageVersion;
    }

    /// <summary>
    /// Group names of the channel/node patterns.
    /// </summary>
    public static class RegexConstants
    {
        public const string ChannelNumberGroupName = "channel";

        public const string NodeNumberGroupName = "node";
    }
}
