using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    /// <summary>
    ///     Defines the states for a channel of the drive
    /// </summary>
    public enum ChannelStatus
    {
        /// <summary>
        ///     Channel is in fault state
        /// </summary>
        Fault = 0,

        /// <summary>
        ///     Channel is in running state
        /// </summary>
        Running = 1,

        /// <summary>
        ///     Channel is in connection lost state
        /// </summary>
        ConnectionLost = 2,

        /// <summary>
        ///     Channel is in warning and running state
        /// </summary>
        WarningRunning = 3,

        /// <summary>
        ///     Channel is in warning and not running state
        /// </summary>
        WarningNotRunning = 4,

        /// <summary>
        ///     Channel is not in running state
        /// </summary>
        NotRunning = 5,

        /// <summary>
        ///     Channel state is not specified
        /// </summary>
        Unknown = 6,
        Failed = 7,
        Connected = 8,
        Stopped = 9,
        Disconnected = 10,
        // The passing states the step tree shows with their own icons (038 DriveStepTreeNode).
        EstablishingConnection = 11,
        Disconnecting = 12,
    }

    /// <summary>
    ///     Provides possibility to map drive status to defined status
    /// </summary>
    public interface IDriveStatusTranslator
    {
        /// <summary>
        /// GetDescription takes a channel while Translate takes a drive. A caller holding only a
        /// channel can get text but cannot call Translate.
        /// </summary>
        string GetDescription(IChannelInfo channelInfo);

        /// <summary>
        ///     Maps the drive status to ChannelStatus
        /// </summary>
        /// <returns>The ChannelStatus</returns>
        ChannelStatus Translate(IDeviceDrive drive);
    }
}
