using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    /// <summary>
    ///     Describes the board platform type
    /// </summary>
    public enum BoardPlatformType
    {
        Unknown = 0,

        /// <summary>
        /// Unknown is 0, so an unset field reads as Unknown.
        /// </summary>
        Unicos = 1,
        NVRAM = 2,
        DRAVEVIO_Drive = 3,
        UnicosFpga = 4,
        BCU = 5,
        // The kind written into a data logger plot's properties (no board).
        cloud = 6
    }

    /// <summary>
    ///     Extended channel interface for OPC based technologies Contains additional infromation from LabVIEW node
    /// </summary>
    public interface IChannelInfo : IChannelInfoBase
    {
        /// <summary>
        ///     Board platform
        /// </summary>
        BoardPlatformType BoardPlatform { get; }

        /// <summary>
        /// Instance for display format decoding
        /// </summary>
        IDisplayFormatDecoder DisplayFormatDecoder { get; set; }

        /// <summary>
        /// Instance for display format encoding
        /// </summary>
        IDisplayFormatEncoder DisplayFormatEncoder { get; set; }

        /// <summary>
        ///     Gets the dongle identifier.
        /// </summary>
        /// <value>
        ///     The dongle identifier.
        /// </value>
        string DongleId { get; }

        /// <summary>
        ///     Drive type
        /// </summary>
        string DriveType { get; }

        /// <summary>
        ///     Parameter address for connectivity status
        /// </summary>
        int Status { get; set; }
        /// <summary>
        /// Status is an int that callers can set, and it is separate from the ChannelStatus enum in
        /// IChannelInfoBase.
        /// </summary>
        bool IsEmpty();
    }
}
