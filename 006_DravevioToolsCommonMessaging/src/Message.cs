/*
 * Defines a Prism pub-sub event type, one per payload type.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Dravevio.Tools.Common.Messaging
{
    public class Message<TPayload> : PubSubEvent<TPayload>
    {
        /// <summary>
        /// Prism's event aggregator needs a parameterless constructor to create this event.
        /// </summary>
        public Message()
        {
        }
    }
}
