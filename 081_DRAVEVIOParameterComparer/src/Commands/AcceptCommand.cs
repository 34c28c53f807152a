/*
 * Accepts the comparison rows the user has selected and keeps the Accept command's enabled state
 * tied to the selection. Execute records one undoable accept action per eligible row, then
 * refreshes the command states and the view.
 */
namespace DRAVEVIO.ParameterComparer.Commands {
    using System;
    using GuiLabs.Undo;
    using DRAVEVIO.DriveStartup.Parameters;

    public class AcceptCommand : BaseCommand {
        public override void Execute(object parameter) {
            // Every action recorded inside this using block joins one transaction, so a single
            // undo reverts the whole batch.
            using (Transaction.Create(Workspace.ActionManager)) {
                ComparisonResult[] selectedRows = Workspace.Shell.ComparisonResultsTable.SelectedRows;
                for (int i = 0; i < selectedRows.Length; i++) {
                    ComparisonResult result = selectedRows[i];
                    // Rows that exist only in the source have nothing to accept, so they are
                    // skipped.
                    if (result.MismatchType == MismatchType.OnlySource) {
                        continue;
                    }
                    Actions.AcceptResultAction action = new Actions.AcceptResultAction(result);
                    Workspace.ActionManager.RecordAction(action);
                }
            }
            // Refresh command states and the view only after the transaction is disposed, when all
            // the actions have been recorded.
            UpdateCommandsExecution();
            RefreshView();
        }

        private void OnSelectionChanged(object sender, EventArgs e) {
            // Enabled only when at least one row is selected and the target's capability flags
            // include WriteToSource.
            Workspace.Commands.GetCommand<AcceptCommand>().CanExecute =
                Workspace.Shell.ComparisonResultsTable.SelectedRows.Length != 0
                && (Workspace.Shell.Target.Capabilities & ParameterSourceCapabilities.WriteToSource) != 0;
        }
    }
}
