/*
 * Declares building the list of steps for a given user type string.
 */
using System.Collections.Generic;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IWizardStepsProvider
    {
        IEnumerable<IWizardStep> GetSteps(string userType);
    }
}
