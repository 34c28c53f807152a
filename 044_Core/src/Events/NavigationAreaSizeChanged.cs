/*
 * Aggregator event carrying a double; a separate type from the fixed-size reset event.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Events
{
    public class NavigationAreaSizeChanged : PubSubEvent<double>
    {
    }
}
