/*
 * Prism aggregator event whose payload is an IActiveDrive instance.
 */
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Events
{
    public class ActiveDriveChanged : PubSubEvent<IActiveDrive>
    {
    }
}
