/*
 * Presents a wizard's sub-steps together on one summary page. The step builds a WizardStepsSummary
 * control. On display it gives that control the navigation service resolved from the context and
 * the list of sub-steps. Refresh passes through to the same control. The step reports itself
 * read-only when the base flag is set or when every sub-step is read-only, and applying it does
 * nothing.
 */
using System.CodeDom;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    /// <summary>
    /// A wrapper on top of a summary step that could be used by a <see cref="IWizardEngine"/>.
    /// </summary>
    public class SummaryWizardStep : DriveStartupStep
    {
        /// <inheritDoc/>
        public override bool IsReadOnly
        {
            get
            {
                if (base.IsReadOnly)
                {
                    return true;
                }
                else
                {
                    // All returns true for an empty sequence, so a summary with no sub-steps
                    // reports itself read-only.
                    if (SubSteps.All(step => step.IsReadOnly))
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                // Only the base flag is stored, so after assigning false the getter can still
                // return true because of the sub-steps.
                base.IsReadOnly = value;
            }
        }

        /// <inheritDoc/>
        public override Control CreateControl()
        {
            // Display and Refresh cast Control with as, so any other control type would make those
            // casts yield null.
            return new WizardStepsSummary();
        }

        /// <inheritDoc/>
        public override void Display()
        {
            base.Display();

            (Control as WizardStepsSummary).SetNavigationService(Context.Resolve<INavigationService>());
            (Control as WizardStepsSummary).Steps = SubSteps;

            Control.Enabled = true;
            Control.Dock = DockStyle.Fill;
        }

        /// <inheritDoc/>
        public override void OnApplicationLanguageChanged()
        {
            (Control as WizardStepsSummary).Title = Translator.Translate(Key.Error_WizardArgumentsError);
        }

        /// <inheritDoc/>
        public override void Refresh()
        {
            base.Refresh();

            // Refresh may run before any control exists, and this check skips the summary refresh
            // in that case.
            if (Control != null)
            {
                (Control as WizardStepsSummary).Refresh();
            }
        }

        public override void RefreshState()
        {
        }

        /// <inheritDoc/>
        protected override void OnApply(ApplyEventArgs e, bool sendEvent = true)
        {
        }
    }
}
