/*
 * Prism event that the certificate view model publishes with null to signal changes.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace EthernetScannerTool
{
    public class TrackedChangedEvent : PubSubEvent<ChangeTracked<string>>
    {
    }
}
