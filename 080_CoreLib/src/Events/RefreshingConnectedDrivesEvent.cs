/*
 * Prism pub-sub event for refreshing connected drives; its payload is plain EventArgs.
 */
using System;

namespace Core.Lib.Events
{
    public class RefreshingConnectedDrivesEvent : Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<EventArgs>
    {
    }
}
