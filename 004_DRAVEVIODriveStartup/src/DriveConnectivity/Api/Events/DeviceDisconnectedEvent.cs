using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{

    /// <summary>
    /// If the connection to the OPC demon program is lost, i.e. if it is shut down or crashes, this event is raised.
    /// </summary>
    public class DeviceDisconnectedEvent : PubSubEvent<ConnectionStatus>
    {
    }
}
