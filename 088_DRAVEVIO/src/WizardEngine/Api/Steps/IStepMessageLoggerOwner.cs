/*
 * Contract for an object whose owning wizard step can be read and set.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public interface IStepMessageLoggerOwner
    {
        IWizardStep Owner { get; set; }
    }
}
