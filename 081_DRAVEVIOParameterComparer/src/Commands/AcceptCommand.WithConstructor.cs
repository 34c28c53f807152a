using System;

using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.ParameterComparer.Controls;

using GuiLabs.Undo;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// The command that updates the selected differences in the source set
    /// </summary>
    /// <remarks>
    /// The selected (by means of the check boxes next to the parameters in the Target set column) differences
    /// between the source and target sets are updated in the source set, so that the target set could be accepted.
    /// </remarks>    
    public class AcceptCommand : BaseCommand
    {
        public AcceptCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.Accept, workspace, loggerManager)
        {
            // The results table hands its selection changes on each time it is given results.
            workspace.Shell.ComparisonResultsTable.SelectionChanged += OnSelectionChanged;
        }

        #region Private Constants

        /// <summary>
        /// The target capability flag that allows the differences to be accepted
        /// </summary>
        private const int AcceptCapabilityFlag = 4;

        #endregion

        #region Public Overrides

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="parameter">Not used</param>
        public override void Execute(object parameter)
        {
            // All accept actions recorded inside this transaction form one undo step, so a single
            // undo reverts every difference accepted here.
            using (var ta = Transaction.Create(Workspace.ActionManager))
            {
                var results = Workspace.Shell.ComparisonResultsTable.SelectedRows;
                for (var i = 0; i < results.Length; ++i)
                {
                    var result = results[i];
                    // A row that exists only in the source set has nothing in the target to copy,
                    // so it is skipped; an empty selection records no action.
                    if (result.MismatchType == MismatchType.OnlySource)
                        continue;
                    var action = new ReconcileAction(result);
                    Workspace.ActionManager.RecordAction(action);
                }
            }
            // Runs after the transaction is disposed, so the undo, redo and save states reflect
            // the completed step.
            UpdateCommandsExecution();
            RefreshView();
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Enables the command when rows are selected and the target set allows accepting
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Both conditions must hold: at least one selected row, and the target capabilities
            // containing the accept flag, which is value 4 (bit 2).
            Workspace.Commands.GetCommand<AcceptCommand>().CanExecute =
                Workspace.Shell.ComparisonResultsTable.SelectedRows.Length != 0
                && ((int)Workspace.Shell.Target.Capabilities & AcceptCapabilityFlag) != 0;
        }
        
        #endregion
    }
}
