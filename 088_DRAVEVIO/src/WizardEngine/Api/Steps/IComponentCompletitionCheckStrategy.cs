/*
 * Contract deciding whether a wizard component inside a given step still counts as not filled in.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public interface IComponentCompletitionCheckStrategy
    {
        bool CheckComponentIsNotFilled(IWizardComponent component, IWizardStep step);
    }
}
