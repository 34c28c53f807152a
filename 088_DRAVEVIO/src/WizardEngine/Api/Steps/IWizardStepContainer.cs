/*
 * Contract for a holder of one wizard step: set the step and apply command text, clear, and
 * display an error.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.WizardEngine.Api.Steps
{
    public interface IWizardStepContainer
    {
        IWizardStep Step { set; }

        void Clear();
        void DisplayError(string title, string message);


        string ApplyCommandText { set; }
    }
}
