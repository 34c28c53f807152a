using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.WizardEngine.Api.Events
{
    /// <summary>
    /// This event is published when a wizard step has been displayed
    /// </summary>
    public class StepDisplayedEvent : PubSubEvent<IWizardStep> { }
}
