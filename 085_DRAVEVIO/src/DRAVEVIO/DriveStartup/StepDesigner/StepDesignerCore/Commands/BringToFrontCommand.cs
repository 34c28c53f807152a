/*
 * Brings each selected control that has a parent to the front of its parent's stacking order, then
 * makes the same move in the wizard component model so the form and the component tree keep
 * matching order. Refresh enables the command only while something is selected.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.StepDesigner.Core.Api;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands
{
    public partial class BringToFrontCommand: AbstractCommand
    {
        private readonly DesignerEngine designerEngine;

        public override void Refresh()
        {
            IsEnabled = IsAnyComponentSelected;
        }

        protected override void Execute(object sender, System.EventArgs args)
        { 
            if (!IsAnyComponentSelected)
                return;
            var selectedComponents = SelectionService.GetSelectedComponents();
            foreach (object component in selectedComponents)
            {
                var ctl = component as Control;
                if (ctl == null || ctl.Parent == null)
                    continue;
                var parent = ctl.Parent;
                var controlCollection = parent.Controls;
                // Index 0 is the topmost position in a WinForms control collection, so this
                // changes what is drawn on top.
                controlCollection.SetChildIndex(ctl, 0);
                var wizardContainer = designerEngine.GetComponentForControl(ctl);
                if (wizardContainer == null)
                    continue;
                // A component nested in another component is reordered among that component's
                // children, and a top-level one among its step's children.
                if (wizardContainer.ParentComponent != null)
                    (wizardContainer.ParentComponent.ChildComponents as Collection<IWizardComponent>).MoveToFront(wizardContainer);
                else
                    (wizardContainer.ParentStep.ChildComponents as Collection<IWizardComponent>).MoveToFront(wizardContainer);
            }         
        }

    }
}
