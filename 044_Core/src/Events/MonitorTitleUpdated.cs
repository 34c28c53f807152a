/*
 * Aggregator event publishing a string payload to its subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Events
{
    public class MonitorTitleUpdated : PubSubEvent<string>
    {
    }
}
