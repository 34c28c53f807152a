/*
 * A Prism pub/sub event with a string payload and no members.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events
{
    public class WindowMonitorSizeChanging : PubSubEvent<string>
    {
    }
}
