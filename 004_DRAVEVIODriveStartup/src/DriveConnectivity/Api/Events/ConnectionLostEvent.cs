/*
 * Prism pub-sub event whose payload is an IChannelInfo, shared between publishers and subscribers
 * through the event aggregator.
 */
using Microsoft.Practices.Prism.PubSubEvents;

using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{
    public class ConnectionLostEvent : PubSubEvent<IChannelInfo>
    {
        public ConnectionLostEvent()
        {
            // Nothing to do
        }
    }
}
