using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.WizardEngine.Api.Events
{
    /// <summary>
    /// This event is published when a wizard has been completed (when user click on apply)
    /// </summary>
    public class StepAppliedEvent : PubSubEvent<IWizardStep> { }
}
