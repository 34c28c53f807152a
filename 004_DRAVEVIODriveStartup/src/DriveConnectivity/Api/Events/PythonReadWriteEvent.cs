using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{

    /// <summary>
    /// Raised if a Python program writes/reads a value from the drive
    /// </summary>
    public class PythonReadWriteEvent : PubSubEvent<PythonReadWriteEventArgs>
    {
    }
}
