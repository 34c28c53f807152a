using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{

    /// <summary>
    /// Raised after a value has been written to a parameter on a drive.
    /// </summary>
    public class ValueWrittenEvent : PubSubEvent<ReadWriteEventArgs>
    {
    }
}
