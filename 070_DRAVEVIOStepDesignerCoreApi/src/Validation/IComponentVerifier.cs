/*
 * Lists the verifier kinds that can be requested, and declares a verifier that checks a collection
 * of root wizard steps and returns a boolean.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;

namespace DRAVEVIO.StepDesigner.Core.Api.Validation
{
    public enum ComponentVerifierType
    {
        ComponentId,
        GroupBoxDisplayName,
        DatePicker,
        AmountComponentOnStep
    };

    public interface IComponentVerifier
    {
        bool Verify(ICollection<IWizardStep> rootSteps);
    }
}
