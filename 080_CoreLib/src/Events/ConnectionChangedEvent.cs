/*
 * Prism pub-sub event that delivers a ConnectionChangedEventArgs payload to its subscribers.
 */
namespace Core.Lib.Events
{
    public class ConnectionChangedEvent : Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<ConnectionChangedEventArgs>
    {
    }
}
