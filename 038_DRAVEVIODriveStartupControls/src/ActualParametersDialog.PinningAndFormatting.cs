/*
 * Manages the pinned parameters of the actual-parameters dialog: unpinning them, subscribing them
 * for live drive values, and styling their grid rows. Unpin clears an item's pinned flag and
 * removes it from the address-keyed dictionary. The two click handlers call Unpin for the selected
 * rows or for every item, and disable their menu item and toolbar button while they run.
 * ListenPinedParameters subscribes items through the shared listener, and
 * UnloadActiveParameterController disposes that listener. UpdateValueCallback passes a formatted
 * value to the item updater through the refresh scheduler, and cell formatting sets the
 * status-cell style and value tooltip for each row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.Controls.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Scheduling;
using DRAVEVIO.DriveStartup.WizardEngine;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
    {
        #region Public Methods

        /// <summary>
        /// The pinned flag is cleared before the dictionary check, so an item that is not in the
        /// dictionary still ends up unpinned.
        /// </summary>
        public virtual void Unpin(BaseParameterItem item)
        {
            item.IsPinned = false;
            // Membership is checked by value, but removal goes by the item's address key.
            if (!_parameterItemDictionary.ContainsValue(item))
            {
                return;
            }
            _parameterItemDictionary.Remove(item.Address);
        }

        #endregion

        #region Private Methods

        private void unpinSelectedItems_Click(object sender, EventArgs e)
        {
            // The finally block re-enables both controls even if an Unpin call throws.
            try
            {
                unpinSelectedToolStripMenuItem.Enabled = false;
                unpinSelectedToolStripButton.Enabled = false;
                // Grid row indexes are used as positions in this array, so the grid's row order
                // must match the order of _parameterItems.
                BaseParameterItem[] parameters = _parameterItems.ToArray();

                foreach (DataGridViewRow entry in dataGridViewParameters.SelectedRows)
                {
                    Unpin(parameters[entry.Index]);
                }
                dataGridViewParameters.Update();
            }
            finally
            {
                unpinSelectedToolStripMenuItem.Enabled = true;
                unpinSelectedToolStripButton.Enabled = true;
            }
        }

        /// <summary>
        /// Disables the unpin-all controls, calls Unpin for each item in _parameterItems, then
        /// refreshes the grid.
        /// </summary>
        private void UnpinAllActualParameters_Click(object sender, EventArgs e)
        {
            try
            {
                unpinAllToolStripMenuItem.Enabled = false;
                unpinAllToolStripButton.Enabled = false;
                foreach (BaseParameterItem parameter in _parameterItems.ToArray())
                {
                    Unpin(parameter);
                }
                dataGridViewParameters.Update();
            }
            finally
            {
                unpinAllToolStripMenuItem.Enabled = true;
                unpinAllToolStripButton.Enabled = true;
            }
        }

        private void ListenPinedParameters(BaseParameterItem[] items)
        {
            if (items == null || items.Length == 0)
            {
                return;
            }
            try
            {
                // The listener is only called when at least one item has no DriveValue yet. For
                // example, three items that all have values return here without subscribing.
                if (!items.Any(p => p.DriveValue == null))
                {
                    return;
                }

                _listener.Listen(items);
            }
            catch (Exception ex)
            {
                // Listener failures are logged and not rethrown, so pinning continues without
                // subscriptions.
                m_loggerManager.LogError(ex, @"Error occurred on setting subscriptions to pinned parameters.");
            }
        }

        private void UpdateValueCallback(BaseParameterItem parameterItem, FormattedValue formattedValue)
        {
            // The update is queued on _refreshDataScheduler rather than applied here. The lambda
            // captures the item and its formatted value.
            _refreshDataScheduler.Invoke(c => { _parameterItemUpdater.SetDriveValue(parameterItem, formattedValue); }, null);
        }

        private void UnloadActiveParameterController()
        {
            try
            {
                // Dispose errors are logged and swallowed, so unloading does not fail.
                _listener.Dispose();
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex, @"Error occurred on unloading ParametersController.");
            }
        }
        
        private void ParametersGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (!(sender is System.Windows.Forms.DataGridView view))
            {
                return;
            }
            // Only rows bound to a ParameterItem are styled. Rows with any other bound type keep
            // their default formatting.
            if (!(view.Rows[e.RowIndex].DataBoundItem is ParameterItem parameter))
            {
                return;
            }

            SetRowStyle(view, parameter, e.RowIndex);
            // The tooltip goes on the DisplayValue cell, not on the status cell that SetRowStyle
            // changes.
            view[nameof(BaseParameterItem.DisplayValue), e.RowIndex].ToolTipText = parameter.TooltipText;
        }

        private void SetRowStyle(System.Windows.Forms.DataGridView sender, BaseParameterItem parameter, int index)
        {
            if (sender == null)
            {
                return;
            }
            if (parameter == null)
            {
                return;
            }
            // An index of -1 refers to no data row, so nothing is styled.
            if (index == -1)
            {
                return;
            }

            DataGridViewCell cell = sender[nameof(BaseParameterItem.Status), index];
            if (cell == null)
            {
                return;
            }

            // Read-only rows get gray colours, and their selection colour matches the background
            // so selection is not highlighted. The early return skips the striping below.
            if (parameter.IsReadOnly)
            {
                cell.Style.BackColor = Color.LightGray;
                cell.Style.ForeColor = Color.Gray;
                cell.Style.SelectionBackColor = Color.LightGray;
                return;
            }

            // Even rows take the row-header back colour and odd rows take the alternating colour.
            // For example, row 3 gives 3 % 2 = 1, so it gets the alternating colour.
            if (index % 2 == 0)
            {
                cell.Style.BackColor = sender.RowHeadersDefaultCellStyle.BackColor;
            }
            else
            {
                cell.Style.BackColor = sender.AlternatingRowsDefaultCellStyle.BackColor;
            }
            cell.Style.ForeColor = Color.Black;

            DataGridViewCell valueCell = sender[nameof(BaseParameterItem.DisplayValue), index];
            // The status cell copies the selection colour of the DisplayValue cell in the same
            // row.
            cell.Style.SelectionBackColor = valueCell.Style.SelectionBackColor;
        }

        #endregion
    }
}
