using System;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{
    /// <summary>
    /// Event raised, when all connected drives have been uploaded completely.
    /// </summary>
    public class RefreshAllDrivesFinishedEvent : PubSubEvent<EventArgs>
    {
    }
}
