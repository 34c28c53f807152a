/*
 * Prism pub-sub event with no members; subscribers receive an IdentifiableEventArgs payload.
 */
using Core.Lib.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace FirmwareManager.FirmwareLoader
{
    public class FirmwareUploadClosedEvent : PubSubEvent<IdentifiableEventArgs>
    {
    }
}
