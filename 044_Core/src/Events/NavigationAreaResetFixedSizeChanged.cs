/*
 * Aggregator event publishing a double value to its subscribers.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Events
{
    public class NavigationAreaResetFixedSizeChanged : PubSubEvent<double>
    {
    }
}
