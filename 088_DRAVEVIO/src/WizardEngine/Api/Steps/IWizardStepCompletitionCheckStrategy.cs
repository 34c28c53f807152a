/*
 * Contract turning three inputs, whether all components are filled, the step's configuration items
 * and the apply actions result, into one wizard step state.
 */
using System.Collections.Generic;

using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public interface IWizardStepCompletitionCheckStrategy
    {
        WizardStepState GetWizardStepState(bool allComponentsFilled, ICollection<ConfigurationItem> stepConfigItems, bool applyActionsResult);
    }
}
