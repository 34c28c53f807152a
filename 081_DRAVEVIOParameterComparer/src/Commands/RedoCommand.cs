using DRAVEVIO.DriveStartup.Commands;
using LOC = DRAVEVIO.ParameterComparer.Properties.Resources;
using GuiLabs.Undo;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Redo (cancels the last Undo actions)
    /// </summary>
    public class RedoCommand : BaseCommand
    {
        public RedoCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.Redo, workspace, loggerManager)
        {
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            // After the manager changes history, command states are refreshed so undo and redo
            // availability matches it, then the view shows the restored values.
            Workspace.ActionManager.Redo();
            UpdateCommandsExecution();
            this.RefreshView();
        }

    }
}
