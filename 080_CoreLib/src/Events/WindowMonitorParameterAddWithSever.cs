/*
 * A Prism pub/sub event whose payload carries parameters, a server and a Bluetooth flag.
 */
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events
{
    public class WindowMonitorParameterAddWithSever : PubSubEvent<ParameterEventArgs>
    {
    }
}
