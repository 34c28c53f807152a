/*
 * Declares contextual help for a wizard step and opening a manual file at an optional page, plus
 * an IsEnabled flag.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IHelpService
    {
        bool IsEnabled { get; }

        void DisplayContextualHelp(IWizardStep step);

        void DisplayManual(string fileName, int? pageNumber = null);
    }
}
