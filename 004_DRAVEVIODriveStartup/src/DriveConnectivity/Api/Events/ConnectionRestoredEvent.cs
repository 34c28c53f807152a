using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{

    /// <summary>
    /// Raised when the connection on a channel has been restored.
    /// </summary>
    public class ConnectionRestoredEvent : PubSubEvent<IChannelInfo>
    {
    }
}
