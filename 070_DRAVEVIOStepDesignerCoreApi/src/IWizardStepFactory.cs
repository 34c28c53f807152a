/*
 * Declares step creation from a parent step, returning the new IWizardStep.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IWizardStepFactory
    {
        IWizardStep CreateStep(IWizardStep parent);
    }
}
