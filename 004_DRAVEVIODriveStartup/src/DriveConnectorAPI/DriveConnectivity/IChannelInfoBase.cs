namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    /// <summary>
    ///     Base interface of the drive channel
    /// </summary>
    public interface IChannelInfoBase
    {
        /// <summary>
        ///     Board type
        /// </summary>
        string BoardType { get; }

        /// <summary>
        ///     Channel number
        /// </summary>
        int ChannelNumber { get; }

        /// <summary>
        ///     Status of the channel
        /// </summary>
        ChannelStatus ChannelStatus { get; set; }

        /// <summary>
        ///     Name of the channel
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     Node number
        /// </summary>
        int NodeNumber { get; }

        /// <summary>
        ///     Software version
        /// </summary>
        string SoftwareVersion { get; }

        /// <summary>
        /// Returns this channel's board identifier as a string. It is a method, not a property.
        /// </summary>
        string ToBoardIdentifier();
    }
}
