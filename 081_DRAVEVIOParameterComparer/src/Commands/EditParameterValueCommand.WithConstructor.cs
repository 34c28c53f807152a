/*
 * Lets a user edit one value of a target parameter in the comparison grid through a modal dialog,
 * and records the change as an action. The constructor subscribes to double-clicks on the
 * reference grid. The handler runs Execute only when the target source has the Update capability.
 * Execute checks the selection, row and property, then shows a dialog that is created once and
 * reused. On OK it passes the new value to the workspace action manager and refreshes command
 * states and the view.
 */
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.ParameterComparer.Controls;
using GuiLabs.Undo;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class EditParameterValueCommand : BaseCommand
    {
        public EditParameterValueCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.EditParameterValue, workspace, loggerManager)
        {
            workspace.Shell.ComparisonResultsTable.ReferenceGrid.CellDoubleClick += Item_CellDoubleClick;
        }

        private EditParameterValueDialog editParameterValueDialog;

        /// <summary>
        /// The dialog is created on first access and kept afterward, so every later edit reuses the
        /// same instance.
        /// </summary>
        private EditParameterValueDialog EditParameterValueDialog
        {
            get
            {
                return editParameterValueDialog ??
                       (editParameterValueDialog = new EditParameterValueDialog());
            }
        }

        public override void Execute(object parameter)
        {
            // Exactly one selected cell is required, so an empty or multi-cell selection does
            // nothing.
            if (Workspace.Shell.ComparisonResultsTable.ReferenceGrid.SelectedCells.Count != 1)
                return;

            var cell = Workspace.Shell.ComparisonResultsTable.ReferenceGrid.SelectedCells[0];
            // The grid row index is used directly as an index into ComparisonResults, so grid rows
            // and results must stay in the same order.
            var comparisonResult = (ComparisonResult)(Workspace.Shell.ComparisonResultsTable.ComparisonResults)[cell.RowIndex];

            var targetItem = comparisonResult.Target as ParameterSourceItem;
            if (targetItem == null)
                return;

            if (comparisonResult.MismatchType == MismatchType.OnlySource)
                return;

            var property = ColumnIndexAttributeHelper.GetPropertyDescriptorByColumnIndex(targetItem, cell.ColumnIndex);
            if (property == null)
                return;

            if (property.IsReadOnly)
                return;

            // Properties whose type derives directly from Array are not offered for editing.
            if (property.PropertyType.BaseType == typeof(Array))
                return;

            // A null or non-string value is shown in the dialog as an empty string.
            EditParameterValueDialog.Value = property.GetValue(targetItem) as string ?? string.Empty;

            EditParameterValueDialog.Text = Properties.Resources.EditParameterValueCommandActualValueDialogTitle +
                                            property.DisplayName;
            if (this.EditParameterValueDialog.ShowDialog() == DialogResult.OK)
            {
                IAction action = new AcceptRejectValuesEdit(comparisonResult, property,
                    this.EditParameterValueDialog.Value);
                Workspace.ActionManager.RecordAction(action);
                UpdateCommandsExecution();
                RefreshView();
            }
        }

        private void Item_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if ((Workspace.Shell.Target.Capabilities & ParameterSourceCapabilities.Update) == ParameterSourceCapabilities.Update)
            {
                // Null is passed because Execute reads the current selection from the grid and
                // ignores its parameter.
                Workspace.Commands.GetCommand<EditParameterValueCommand>().Execute(null);
            }
        }
    }
}
