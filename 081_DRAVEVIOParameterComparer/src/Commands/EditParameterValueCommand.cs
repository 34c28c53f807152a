/*
 * Lets the user edit a single cell of the comparison reference grid through a modal dialog and
 * records the change as an action. Execute maps the selected cell's row to a comparison result and
 * its column to a property of that result's target parameter. It returns without effect when any
 * check fails. After an accepted edit it refreshes command states and the view. The cell
 * double-click handler runs the registered command only when the target supports editing.
 */
using System;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Messages;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.ParameterComparer.Controls;
using DRAVEVIO.ParameterComparer.Resources.Properties;
using GuiLabs.Undo;
using System.Windows.Forms;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class EditParameterValueCommand : BaseCommand
    {
        #region Properties

        private EditParameterValueDialog EditParameterValueDialog
        {
            // The dialog is created on first use and kept in the field, so later edits reuse one
            // instance.
            get { return editParameterValueDialog ?? (editParameterValueDialog = new EditParameterValueDialog()); }
        }
        #endregion

        #region Methods

        public override void Execute(object parameter)
        {
            // Only a selection of exactly one cell is edited; none or several does nothing.
            if (Workspace.Shell.ComparisonResultsTable.ReferenceGrid.SelectedCells.Count == 1)
            {
                DataGridViewCell selectedCell = Workspace.Shell.ComparisonResultsTable.ReferenceGrid.SelectedCells[0];

                // The grid row index is used directly as the index into ComparisonResults, so the
                // grid rows and that list must stay in the same order.
                ComparisonResult result = Workspace.Shell.ComparisonResultsTable.ComparisonResults[selectedCell.RowIndex];

                ParameterSourceItem param = result.Target as ParameterSourceItem;
                if (param == null)
                    return;

                if (result.MismatchType == MismatchType.OnlySource)
                {
                    // Quick fix. Empty parameters (exist but not enabled) can be edited but results are mixed
                    return;
                }

                // A column that maps to no property of the parameter ends the command.
                PropertyDescriptor propertyDescriptor = ColumnIndexAttributeHelper.GetPropertyDescriptorByColumnIndex(param, selectedCell.ColumnIndex) as PropertyDescriptor;
                if (propertyDescriptor == null)
                    return;

                if (propertyDescriptor.IsReadOnly)
                    return;

                if (propertyDescriptor.PropertyType.BaseType == typeof(Array))
                {
                    // Changing string parameter to array not supported yet
                    return;
                }

                // Set the edit value string
                EditParameterValueDialog.Value = propertyDescriptor.GetValue(param) as string ?? string.Empty;
                EditParameterValueDialog.Text = Resources.Resources.Dialog_EditParameterValue_Title + propertyDescriptor.DisplayName;

                if (EditParameterValueDialog.ShowDialog() == DialogResult.OK)
                {
                    string value = EditParameterValueDialog.Value;
                    // The new value is passed to the workspace action manager as an
                    // EditParameterValueAction rather than being set on the property here.
                    Workspace.ActionManager.RecordAction(new EditParameterValueAction(result, propertyDescriptor, value));

                    UpdateCommandsExecution();

                    RefreshView();
                }
            }
        }

        private void ReferenceGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Bitwise check that the Edit flag is set; Execute is called with null because it
            // ignores its argument.
            if ((Workspace.Shell.Target.Capabilities & ParameterSourceCapabilities.Edit) == ParameterSourceCapabilities.Edit)
                Workspace.Commands.GetCommand<EditParameterValueCommand>().Execute(null);
        }

        #endregion

        #region Fields

        private EditParameterValueDialog editParameterValueDialog;
        #endregion
    }
}
