/*
 * Prism pub/sub event whose payload is a ShowViewEventArgs carrying the name of the view to
 * display.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.WizardEngine.Events
{
    public class ShowViewEvent : PubSubEvent<ShowViewEventArgs>
    {
        public ShowViewEvent()
        {
        }
    }
}
