/*
 * A distinct Prism event type, so its subscriptions stay separate from LongRunningProcessEnded's.
 */
using Core.Lib.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.FirmwareLoader
{
    public class LongRunningProcessStarted : PubSubEvent<IdentifiableEventArgs>
    {
    }
}
