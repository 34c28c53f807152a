/*
 * Declares loading a file into a string, writing either a DefinitionConfig or string content to a
 * file, and serializing steps plus their config to a string.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Collections.Generic;

namespace DRAVEVIO.StepDesigner.Core.Api.Projects
{
    public interface IWziardStepsPersister
    {
        string Load(string filename);
        void Persist(string filename, DefinitionConfig config);
        void Persist(string filename, string content);
        string PersistToString(ICollection<IWizardStep> wizardSteps, DefinitionConfig definitionConfig);
    }
}
