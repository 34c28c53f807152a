/*
 * Redoes the last undone action through the workspace action manager, then re-evaluates command
 * availability and refreshes the view so both reflect the new state.
 */
using System.Windows;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class RedoCommand : BaseCommand
    {
        #region [ RedoCommand.Execute ]

        public override void Execute(object parameter)
        {
            /// Execute the 'redo' on this command's context
            Workspace.ActionManager.Redo();

            UpdateCommandsExecution();
            RefreshView();
        }
        #endregion [ RedoCommand.Execute ]    
    }
}
