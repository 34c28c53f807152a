/*
 * Extends IWizardStep with getting and setting a current step.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IWizardStepPyApi : IWizardStep
    {
        void SetCurrentStep(IWizardStep step);

        IWizardStep GetCurrentStep();
    }
}
