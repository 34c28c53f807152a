/*
 * Declares a boolean validation over a collection of root wizard steps.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;

namespace DRAVEVIO.StepDesigner.Core.Api.Validation
{
    public interface ISaveStepDefinitionValidationStrategy
    {
        bool Validate(ICollection<IWizardStep> rootSteps);
    }
}
