using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.WizardEngine.Events
{
    /// <summary>
    /// An event that is published when a step has been registered.
    /// </summary>
    public class StepRegisterdEvent : PubSubEvent<IWizardStep>
    {
    }
}
