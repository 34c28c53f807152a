using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.WizardEngine.Api.Events
{
    /// <summary>
    /// This event is published before the application is closed
    /// A ApplicationClosingEventArgument is passed when the event is published and subscribers can
    /// examine the ApplicationClosingEventArgument object to see of any other subscribers  has blocked the closing
    /// </summary>
    public class BeforeApplicationClosingEvent : PubSubEvent<ApplicationClosingEventArgument> { }
}
