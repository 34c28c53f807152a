/*
 * An address tied to a board that converts to an OPC address for a given channel.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    public interface IAddress
    {
        string BoardIdentyfier { get; }

        OpcAddress ToOpcFormat(IChannelInfo channelInfo);
    }
}
