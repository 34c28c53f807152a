using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.WizardEngine.Api.Events
{
    /// <summary>
    /// This event is published when the application is about to be fully closed with no possibility to
    /// delay or cancel the application closing
    /// A ApplicationClosingEventArgument is passed when the event is published and subscribers can
    /// examine the ApplicationClosingEventArgument object to see of any other subscribers  has blocked the closing
    /// </summary>
    public class ApplicationClosingEvent : PubSubEvent<ApplicationClosingEventArgument> { }
}
