#region Using Directives

using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;

using Core.Lib.Extensions;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace DRAVEVIO.DriveStartup.Controls.DataLogger {
    /// <summary>
    /// Represents the legend of the DataLogger plotter
    /// The legend shows all signals that were added (no matter through drive panels or slider or
    /// selection of the legend), except the parameters drives are writing to internally.
    /// </summary>
    public class DataLoggerPlotLegend : PlotLegend {
        #region Fields

        private ToolStripMenuItem m_mnuItemAddParameter;

        private int m_parameterColumnIndex = -1;
        private IDataLoggerViewModel m_viewModel;
        #endregion

        #region Methods

        /// <summary>
        /// Connects to the specified plot and logger manager.
        /// </summary>
        public override void Connect(IPlotView plot, IDSLoggerManager loggerManager) {
            // Single selection keeps CurrentCell the only row that delete and change act on, since
            // the view model is addressed by one row index.
            if (dataGridView is DRAVEVIO.DriveStartup.Forms.DataGridView datagridview) {
                datagridview.MultiSelect = false;
            }

            // A plot that is not an IDataLoggerModelSource, or whose model is not an
            // IDataLoggerViewModel, leaves m_viewModel null, and every edit action below then
            // returns early or reports false.
            var model = plot as IDataLoggerModelSource;
            if (model != null) {
                m_viewModel = model.Model as IDataLoggerViewModel;
            }

            // The view model is resolved before the base connect runs, so overrides called during
            // base.Connect already see it.
            base.Connect(plot, loggerManager);
        }

        /// <summary>
        /// Adds parameter columns last column of the grid
        /// </summary>
        protected override void AddSpecificColumns() {
            var col = new DataGridViewButtonColumn
            {
                HeaderText = string.Empty,
                Name = Texts.Plot_TitleVariable,
                Text = string.Empty,
                Width = 20,
                UseColumnTextForButtonValue = true,
                MinimumWidth = 20,
                FlatStyle = FlatStyle.Flat,
                Resizable = DataGridViewTriState.False
            };
            // Columns.Add returns the index of the new column; cell clicks are matched against it,
            // so it stays -1 until this runs and no column index can match before then.
            m_parameterColumnIndex = dataGridView.Columns.Add(col);
        }


        /// <summary>
        /// Determines whether the currently selected row can be deleted.
        /// </summary>
        protected override bool CanDelete() {
            if (dataGridView == null || dataGridView.CurrentCell == null) { return false; }

            if (m_viewModel == null) {
                return false;
            }

            // The current row index is passed as the signal definition index, which holds only
            // while the grid rows stay in the same order as the view model's definitions.
            return m_viewModel.CanRemoveSignalDefinition(dataGridView.CurrentCell.RowIndex);
        }

        /// <summary>
        /// Handles the CollectionChanged event of items in the items collection.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        protected override void DataItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            switch (e.Action) {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Collection changes can be raised off the UI thread; the bound list is
                    // changed only on the GUI thread so the grid is never touched from another
                    // thread.
                    this.InvokeOnGui(() =>
                    {
                        this.m_dataItems.AddRange(e.NewItems.Cast<DataItem>());
                    });
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.InvokeOnGui(() =>
                    {
                        this.m_dataItems.RemoveRange(e.OldItems.Cast<DataItem>());
                    });
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    this.InvokeOnGui(() =>
                    {
                        this.m_dataItems.Clear();
                    });
                    break;
                // Move and Replace are ignored, so after such a change the legend can differ from
                // the source collection until the next Reset.
                default:  // not supported changes
                    break;
            }
        }

        /// <summary>
        /// Handles the ListChanged event of the items collection.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ListChangedEventArgs"/> instance containing the event data.</param>
        protected override void DataItemsListChangedHandler(object sender, ListChangedEventArgs e) {

        }

        /// <summary>
        /// Deletes the currently selected item from the model.
        /// </summary>
        protected override void DeleteSelectedRows() {
            // This check also covers a null grid, current cell or view model, so the removal below
            // can use them unguarded.
            if (!CanDelete()) {
                return;
            }

            m_viewModel.RemoveSignalDefinition(dataGridView.CurrentCell.RowIndex);
        }

        /// <summary>
        /// Disconnects the specified plot.
        /// </summary>
        protected override void Disconnect(IPlotView plot) {
            if (m_viewModel != null) {
                m_viewModel = null;
            }

            base.Disconnect(plot);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            // The base is disposed first; the menu item and view model are released afterwards,
            // and each is set to null so a second Dispose skips them.
            base.Dispose(disposing);

            if (disposing) {
                if (m_mnuItemAddParameter != null) {
                    m_mnuItemAddParameter.Click -= OnParameterAddButtonClicked;
                    m_mnuItemAddParameter.Dispose();
                    m_mnuItemAddParameter = null;
                }

                if (m_viewModel != null) {
                    m_viewModel.Dispose();
                    m_viewModel = null;
                }
            }
        }

        /// <summary>
        /// Called when [menu opening].
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        protected override void MenuOpening(System.ComponentModel.CancelEventArgs e) {
            if (m_mnuItemAddParameter != null) {
                // Enabled is recomputed each time the menu opens, because whether the logger
                // accepts another signal can change between openings.
                m_mnuItemAddParameter.Enabled = CanAddNewSignalDefinition();
            }

            base.MenuOpening(e);
        }

        /// <summary>
        /// Handles the <see cref="E:CellClick" /> event.
        /// </summary>
        /// <param name="e">The <see cref="DataGridViewCellEventArgs"/> instance containing the event data.</param>
        protected override void OnDataGridViewCellClick(DataGridViewCellEventArgs e) {
            if (m_viewModel == null ||
                e.RowIndex < 0) {
                return;
            }

            // Only the button column opens the signal change; clicks on other cells and on the
            // header row, with a negative row index, are ignored.
            if (e.ColumnIndex == m_parameterColumnIndex) {
                if (e.RowIndex >= 0) {
                    if (m_viewModel.CanChangeSignalDefinition(e.RowIndex)) {
                        m_viewModel.ChangeSignalDefinition(e.RowIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Called when [data grid view user deleting row].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewRowCancelEventArgs"/> instance containing the event data.</param>
        protected override void OnDataGridViewUserDeletingRow(object sender, System.Windows.Forms.DataGridViewRowCancelEventArgs e) {
            // Always cancel the grid's own row removal; the row disappears only when the view
            // model removes the signal definition and the collection change reaches m_dataItems.
            e.Cancel = true;
            if (CanDelete()) {
                m_viewModel.RemoveSignalDefinition(dataGridView.CurrentCell.RowIndex);
            }
        }

        /// <summary>
        /// Sets the columns order.
        /// </summary>
        protected override void SetColumnsOrder() {
            // The variable button goes to display index 2 and the colour to 5; the data item has
            // no unit, decimals, Y axis or line width column. A renamed column throws here.
            dataGridView.Columns[Texts.Plot_TitleVariable].DisplayIndex = 2;
            dataGridView.Columns[nameof(DataItem.Color)].DisplayIndex = 5;
        }

        /// <summary>
        /// Handles the Click event of the ParameterAddButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnParameterAddButtonClicked(object sender, EventArgs e) {
            // Only reachable from the menu item, which is enabled only while
            // CanAddNewSignalDefinition is true.
            m_viewModel.AddNewSignalDefinition();
        }

        /// <summary>
        /// Determines whether this instance [can add new parameter].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add new parameter]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanAddNewSignalDefinition() {
            return m_viewModel != null && m_viewModel.CanAddNewSignalDefinition();
        }
        #endregion

        #region ContextMenu

        /// <summary>
        /// The menu item is created once and reused, so the Click handler is attached a single
        /// time; Dispose detaches it.
        /// </summary>
        private IEnumerable<ToolStripItem> GetAddParameterMenu() {
            if (m_mnuItemAddParameter == null) {
                m_mnuItemAddParameter = new ToolStripMenuItem {
                    Text = Translator.Translate(Texts.Plot_AddParameter),
                    Image = Properties.Resources.AddParameterP
                };
                m_mnuItemAddParameter.Click += this.OnParameterAddButtonClicked;
            }
            return new List<ToolStripItem> { m_mnuItemAddParameter };
        }
        #endregion
    }
}
