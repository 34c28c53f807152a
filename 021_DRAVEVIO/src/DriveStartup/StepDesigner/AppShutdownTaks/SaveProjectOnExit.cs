/*
 * Asks the user whether to save when the application is closing with unsaved project changes, then
 * lets the close go ahead or cancels it through the closing event argument. Saving runs through
 * the command repository and picks Save As when the project has no current file. The dirty flag is
 * checked again after saving to decide whether closing may continue.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.StepDesigner.Commands;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.WizardEngine.Api.Events;
using Autofac;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.AppShutdownTaks
{
    public class SaveProjectOnExit : IAppShutdownTask
    {
        private readonly ICommandRepository _commandRepository;
        private readonly IComponentContext _componentContext;
        private readonly IDesignerProjectManager _projectManager;

        public SaveProjectOnExit(IDesignerProjectManager projectManager, IComponentContext iContext, ICommandRepository commandRepository)
        {
            _projectManager = projectManager;
            _componentContext = iContext;
            _commandRepository = commandRepository;
        }

        public void Execute(ApplicationClosingEventArgument arg)
        {
            if (!_projectManager.IsDirty)
            {
                return;
            }

            // The UI service is resolved from the component context at call time. Yes saves, No
            // falls through so closing goes ahead without saving, and Cancel stops the close.
            var dialogResult = _componentContext.Resolve<IUIService>().ShowMessage(
                Properties.Resources.InformationalMessage_Save_Project,
                Properties.Resources.Application_Exit,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            if (dialogResult == DialogResult.Yes)
            {
                SaveProject();
                // If the project is still dirty after the save, the save did not finish, so
                // closing is cancelled to keep the changes.
                if (!_projectManager.IsDirty)
                {
                    return;
                }

                arg.CancelClosing();
            }
            else if (dialogResult == DialogResult.Cancel)
            {
                arg.CancelClosing();
                return;
            }
        }

        private void SaveProject()
        {
            // A project with no file path has never been saved, so Save As is used to get one.
            if (string.IsNullOrEmpty(_projectManager.CurrentFile))
            {
                _commandRepository.GetCommand(StepDesignerCommands.SaveStepDefinitionAs).Execute();
                return;
            }

            _commandRepository.GetCommand(StepDesignerCommands.SaveStepDefinition).Execute();
        }
    }
}
