/*
 * A Prism pub/sub event with a DriveEventArgs payload and no members.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Lib.Events.ServicePack
{
    public class ServicePackInstallationRequestEvent : PubSubEvent<DriveEventArgs>
    {
    }
}
