/*
 * Declares presenter actions on wizard steps: add, delete, select, and react to node clicks and
 * selections. MoveStep takes the step to move, its new parent and its next sibling.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IDesignerStepsBrowserPresenter
    {
        void AddNewStep();
        void DeleteStep(IWizardStep step);
        void MoveStep(IWizardStep stepToMove, IWizardStep newParent, IWizardStep nextSibling);
        void OnNodeClicked(IWizardStep step);
        void OnNodeSelected(IWizardStep step);
        void SelectStep(IWizardStep step);
    }
}
