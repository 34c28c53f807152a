/*
 * Undoes the most recent action through the workspace action manager. It then updates the
 * commands' execution states and refreshes the view to show the reverted data.
 */
using DRAVEVIO.DriveStartup.Commands;
using LOC = DRAVEVIO.ParameterComparer.Properties.Resources;
using GuiLabs.Undo;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class UndoCommand : BaseCommand
    {
        public UndoCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.Undo, workspace, loggerManager)
        {
        }


        public override void Execute(object parameter)
        {
            Workspace.ActionManager.Undo();
            UpdateCommandsExecution();
            this.RefreshView();
        }
      
    }
}
