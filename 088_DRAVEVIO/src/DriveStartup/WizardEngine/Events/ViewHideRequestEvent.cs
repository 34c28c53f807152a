/*
 * Prism pub/sub event whose ViewHideRequestEventArgs payload names the view content the hide
 * request is meant for.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.WizardEngine.Events
{
    public class ViewHideRequestEvent : PubSubEvent<ViewHideRequestEventArgs>
    {
    }
}
