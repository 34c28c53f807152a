/*
 * Copies values from source to target parameter items for each selected cell of the comparison
 * results grid, recording each copy as an undoable action inside one transaction so the batch is
 * grouped, then refreshes command states and the view.
 */
using System.Windows.Forms;
using GuiLabs.Undo;
using DRAVEVIO.ParameterComparer.ComparisonControls;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Parameters;

using Core.Lib;
using DRAVEVIO.DriveStartup.Common.Utilities;
using DRAVEVIO.DriveStartup.Drive;
using System.ComponentModel;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public class UpdateCommand : BaseCommand
    {
        public override void Execute(object parameter)
        {
            using (var t = Transaction.Create(Workspace.ActionManager))
            {
                foreach (DataGridViewCell cell in Workspace.Shell.ComparisonResultsTable.SelectedCells)
                {
                    var container = (ComparisonResult)Workspace.Shell.ComparisonResultsTable.ComparisonResults[cell.RowIndex];
                    // Only property and value mismatches can be copied; other mismatch types are
                    // skipped.
                    if (container.MismatchType != MismatchType.Property && container.MismatchType != MismatchType.Value)
                    {
                        continue;
                    }
                    var source = container.Source as ParameterSourceItem;
                    var target = container.Target as ParameterSourceItem;
                    // The "as" casts give null unless both sides are parameter items.
                    if (source == null || target == null)
                    {
                        continue;
                    }
                    var sourceProperty = (PropertyDescriptor)ColumnIndexAttributeHelper.GetPropertyDescriptorByColumnIndex(source, cell.ColumnIndex);
                    // The target property is found by the source property's name.
                    var property = sourceProperty == null ? null : TypeDescriptor.GetProperties(target)[sourceProperty.Name];
                    // Read-only target properties cannot be written, so those cells are skipped.
                    if (sourceProperty == null || property == null || property.IsReadOnly)
                    {
                        continue;
                    }
                    // The source value is read now, when the action is recorded.
                    var command = new UpdateValueCommand(container, property, sourceProperty.GetValue(source));
                    Workspace.ActionManager.RecordAction(command);
                }
            }
            // Runs after the transaction has been disposed.
            UpdateCommandsExecution();
            RefreshView();
        }
    }
}
