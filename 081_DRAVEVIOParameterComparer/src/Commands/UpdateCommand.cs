/*
 * Copies source values into target parameter items for the cells selected in the comparison
 * results grid, as one undoable step. Execute opens a transaction on the workspace's ActionManager
 * and maps each selected cell to its row's ComparisonResult and column property. It records an
 * AcceptRejectValuesEdit for each writable target property, then refreshes command state and the
 * view.
 */
using DRAVEVIO.DriveStartup.Parameters;
using GuiLabs.Undo;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// This class represents a single UpdateCommand Execution and provides the implementation of update logic
    /// </summary>
    public class UpdateCommand : BaseCommand
    {
        public UpdateCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.Update, workspace, loggerManager)
        {
        }

        /// <summary>
        /// Copies the source values of the selected cells to the target, recording each change in the ActionManager
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(Object parameter)
        {
            // Grouping the edits in one transaction lets a single undo revert every cell updated
            // by this call.
            using (Transaction transaction = Transaction.Create(Workspace.ActionManager))
            {
                var selectedCells = Workspace.Shell.ComparisonResultsTable.SelectedCells;

                foreach (DataGridViewCell selectedCell in selectedCells)
                {
                    // The cell's row index is used directly as the index into ComparisonResults,
                    // so grid rows must stay aligned with that list.
                    ComparisonResult result = Workspace.Shell.ComparisonResultsTable.ComparisonResults[selectedCell.RowIndex];

                    if (result.MismatchType == MismatchType.Property || result.MismatchType == MismatchType.Property)
                    {
                        ParameterSourceItem source = result.Source as ParameterSourceItem;
                        ParameterSourceItem target = result.Target as ParameterSourceItem;

                        if (source != null && target != null)
                        {
                            // The column index selects which property is copied; a column with no
                            // matching property gives null and the cell is skipped.
                            PropertyDescriptor pd = ColumnIndexAttributeHelper.GetPropertyDescriptorByColumnIndex(source, selectedCell.ColumnIndex);

                            if (pd != null)
                            {
                                // The property is found by name on the target, so source and
                                // target are paired only by property name.
                                PropertyDescriptor targetpd = TypeDescriptor.GetProperties(target)[pd.Name];

                                if (targetpd != null && !targetpd.IsReadOnly)
                                {
                                    // Comparer data is being modified, record in ActionManager
                                    var compareValueChanged = new AcceptRejectValuesEdit(result, targetpd, pd.GetValue(source));
                                    Workspace.ActionManager.RecordAction(compareValueChanged);
                                }
                            }
                        }
                    }
                }
            }
            // This runs after the transaction is disposed, so command state reflects the completed
            // edits.
            UpdateCommandsExecution();
            RefreshView();
        }
    }
}
