/*
 * Resets the step designer to an empty definition. The command unloads the current project, clears
 * the navigation's current step and publishes a selection-changed event with a null argument, then
 * shows a translated "new project" notice under a progress indicator.
 */
using System.Threading;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    /// <summary>
    /// New step definition command.
    /// Create a new empty step definition
    /// </summary>
    [CommandMetaData(new[] { ViewCategory.STEP_DESIGN_MENU, ViewCategory.STEP_DESIGN_TOOLBAR }, 1, "New Step Definition", Category = "File",
        Description = "Create a new step definition", Translation = "@Core:CommandsTranslation:new_step_dfinition")]
    public partial class NewStepDefinitionCommand: Command
    {
        /// <summary>
        /// Execute with parameter
        /// </summary>
        /// <param name="parameter">Parameter</param>
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            // The project is unloaded before the current step is cleared and the selection event
            // goes out.
            projectManager.UnloadProject();
            navigationService.CurrentStep = null;

            eventAggregator.GetEvent<DesignerSelectionChangedEvent>().Publish(new DesignerSelectionChangedEventArgs(null));


            uiService.RunWithProgress(not =>
            {
                not.Notify(ResourcesLib.Languages.Translator.Translate("@StepDesigner:Messages:NotifierMessages:new_project"));
                // The 700 ms pause keeps the notice on screen, since the progress action has no
                // other work.
                Thread.Sleep(700);
            });
        }
    }
}
