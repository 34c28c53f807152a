/*
 * Contract for loading wizard steps from a config file or from raw content, with Connect and
 * Invalidate calls.
 */
using System.Collections.Generic;

using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public interface IWizardStepsLoader
    {
        void Connect();
        void Invalidate();
        IEnumerable<IWizardStep> LoadSteps(string configFile);
        ICollection<IWizardStep> LoadStepsFromContent(string content);
    }
}
