namespace DRAVEVIO.DriveStartup.Software
{
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;

    /// <inheritdoc/>
    public class SoftwareInfo : ISoftwareInfo
    {
        /// <summary>
        /// Initializes the instance of the <see cref="SoftwareInfo"/> class.
        /// </summary>
        /// <param name="version">Version</param>
        /// <param name="driveType">Drive type</param>
        /// <param name="boardPlatform">Board Platform</param>
        public SoftwareInfo(string version, string driveType, BoardPlatformType boardPlatform)
        {
            // BoardType is not set here and stays null until assigned through its public setter.
            this.Version = version;
            this.DriveType = driveType;
            this.BoardPlatform = boardPlatform;
        }

        /// <inheritdoc/>
        public string BoardType { get; set; }

        /// <inheritdoc/>
        public BoardPlatformType BoardPlatform { get; private set; }

        /// <inheritdoc/>
        public string DriveType { get; private set; }

        /// <inheritdoc/>
        public string Version { get; private set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A null BoardType is written as an empty string, so the result then starts with the
            // separator, e.g. ";1.00".
            return this.BoardType + ";" + this.Version;
        }
    }
}
