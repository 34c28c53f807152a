/*
 * A results view that is cleared, then filled with phrases tied to wizard steps.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    public interface IFindReferenceResultsView
    {
        void ClearResults();
        void AddResult(string widerPhrase, IWizardStep step);
    }
}
