/*
 * Prism pub-sub event type whose subscribers receive ContentActiveEventArgs.
 */
using Core.Lib.Events;

using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.Common.Events
{
    public class FirmwareViewLoadedEvent : PubSubEvent<ContentActiveEventArgs>
    {
    }
}
