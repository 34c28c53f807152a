/*
 * Declares dependency analysis across steps: a Resolve call, a cyclic-dependency flag, the
 * dependencies of each step, and the step that owns a configuration item name.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IStepsDependencyResolver
    {
        void Resolve();
        bool HasCyclicDependencies { get; }
        IEnumerable<IWizardStep> GetStepDependencies(IWizardStep step);
        IWizardStep GetConfigurationOwner(string configItemName);
        
    }
}
