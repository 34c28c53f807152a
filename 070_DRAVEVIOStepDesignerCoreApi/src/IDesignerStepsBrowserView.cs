/*
 * Declares view operations on nodes tied to wizard steps: add under a parent, delete, move given a
 * new parent and next sibling, select, clear selection and count.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IDesignerStepsBrowserView
    {
        void AddNewNodeForStep(IWizardStep step, IWizardStep parent);
        void ClearSelection();
        int Count();
        void DeleteNodeForStep(IWizardStep step);
        void MoveNodeForStep(IWizardStep stepToMove, IWizardStep newParent, IWizardStep nextSibling);
        void SelectNodeForStep(IWizardStep step);
    }
}
