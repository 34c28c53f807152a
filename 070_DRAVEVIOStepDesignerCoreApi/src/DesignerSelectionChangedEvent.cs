/*
 * Prism pub-sub event that delivers designer selection-change arguments to its subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public class DesignerSelectionChangedEvent : PubSubEvent<DesignerSelectionChangedEventArgs>
    {
    }
}
