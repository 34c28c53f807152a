/*
 * Provides a wizard step that shows nothing: it exposes no configurable components, displays a
 * blank panel, and does no work when hidden or when preparing evaluation.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    public class EmptyWizardStep : WizardStep, DRAVEVIO.WizardEngine.Api.Steps.IEmptyWizardStep
    {
        public override System.Collections.Generic.IEnumerable<DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent> ConfigurableComponents => Enumerable.Empty<DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent>();
        public virtual IWizardStep Instance => this;

        public override Control CreateControl()
        {
            return new Panel();
        }

        public override void Display()
        {
            // Each Display builds a new Panel, so any earlier control is replaced rather than
            // reused.
            this.Control = CreateControl();
        }

        public override void Hide()
        {
        }

        public override void PrepareEvaluation(IExpressionEvaluator evaluator)
        {
        }
    }
}
