/*
 * Shows a wizard step in the steps tree under its configured identifier, but only when the step
 * configuration holds a non-empty one.
 */
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Controls.Steps
{
    public class IdentyfierStepTreeNode : StepTreeNode
    {
        public IdentyfierStepTreeNode(WizardStepsBrowser stepsBrowser, TreeNode<IWizardStep> dataNode, IDSLoggerManager loggerManager)
            : base(stepsBrowser, dataNode, loggerManager)
        {
            // A missing identifier entry or a null value falls back to an empty string, so the
            // label the base node set stays.
            var id = Step.Configuration[StepConstants.IDENTIFIER]?.Value ?? string.Empty;

            if (!string.IsNullOrEmpty(id))
            {
                Invoke(() => Text = id);
            }
        }
    }
}
