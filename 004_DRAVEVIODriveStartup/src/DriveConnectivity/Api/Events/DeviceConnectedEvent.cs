using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{

    /// <summary>
    /// When the OPC demon program is started up or otherwise has detected a drive this event is raised.
    /// </summary>
    public class DeviceConnectedEvent : PubSubEvent<ConnectionStatus>
    {
    }
}
