/*
 * Payload-only Prism event; handlers receive an IdentifiableEventArgs when it is published.
 */
using Core.Lib.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.FirmwareLoader
{
    public class LongRunningProcessEnded : PubSubEvent<IdentifiableEventArgs>
    {
    }
}
