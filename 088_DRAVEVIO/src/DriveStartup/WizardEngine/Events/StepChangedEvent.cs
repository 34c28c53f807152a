/*
 * Prism pub/sub event that delivers an IWizardStep instance to its subscribers as the payload.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.WizardEngine.Events
{
    public class StepChangedEvent : PubSubEvent<IWizardStep>
    {
    }
}
