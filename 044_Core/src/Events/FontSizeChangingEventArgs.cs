/*
 * Two separate aggregator event types carrying a FontSizeEnum, each with its own subscribers.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Events
{
    public class FontSizeChangingEventArgs : PubSubEvent<FontSizeEnum>
    {
    }

    public class FontSizeChangingEventArgs2 : PubSubEvent<FontSizeEnum>
    {
    }
}
