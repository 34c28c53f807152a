/*
 * A Prism pub/sub event with a PrintingInvokeArgs payload and no members.
 */
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events
{
    public class PrintRequestEvent : PubSubEvent<PrintingInvokeArgs>
    {
    }
}
