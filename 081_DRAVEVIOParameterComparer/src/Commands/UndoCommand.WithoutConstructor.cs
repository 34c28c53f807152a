/*
 * Undoes the last action through the workspace action manager, then re-evaluates command
 * availability and refreshes the view so both reflect the restored state.
 */
using System.Windows;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class UndoCommand : BaseCommand
    {
        #region [ UndoCommand.Execute ]

        public override void Execute(object parameter)
        {
            /// Execute the 'undo' on this command's context
            Workspace.ActionManager.Undo();

            UpdateCommandsExecution();
            RefreshView();
        }
        #endregion [ UndoCommand.Execute ]        
    }
}
