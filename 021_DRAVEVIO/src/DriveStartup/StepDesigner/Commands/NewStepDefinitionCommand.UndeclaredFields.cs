/*
 * Resets the step designer to an empty project. It unloads the current project, clears the current
 * step and the designer selection, and then shows a short progress notice.
 */
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.Core;
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class NewStepDefinitionCommand : Command
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

			m_designerProjectManager.UnloadProject();

            // Clearing the step after unloading keeps navigation from pointing at a step of the
            // old project, and the null selection event gives subscribers the same empty state.
            m_pageNavigationService.CurrentStep = null;
			m_designerSelectionChangedEvent.Publish(new DesignerSelectionChangedEventArgs(null));

            m_busyDialogService.RunWithProgress(not =>
            {
                not.Notify(Translator.Translate(StepDesignerTexts.UICONTROLS_PROGRESS_CREATING_PROJECT));
                // The callback does no work other than blocking for 700 ms, so the notice stays on
                // screen for about that long.
                Thread.Sleep(700);
            });
        }
    }
}
