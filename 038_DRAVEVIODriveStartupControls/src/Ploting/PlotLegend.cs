/*
 * Shows the data items of one or more connected plot views as rows of a grid that is bound to a
 * shared BindingList, and keeps both sides in step. Connect copies a plot's ReadOnlyDataItems into
 * the list and listens to its DataItemsCollectionChanged, whose Reset, Add and Remove
 * notifications are replayed into the list through InvokeOnGui. Deletions run the other way:
 * removing a row or item from the list raises ItemDeleted, and then each connected plot is asked
 * to drop the items the list no longer holds. The constructor must run InitializeComponent, then
 * InitializeGrid, then InitializeComponentText, and subclasses extend it through the virtual
 * hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using Core.Lib.Extensions;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;
using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;
using DataGridViewCheckBoxCell = System.Windows.Forms.DataGridViewCheckBoxCell;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class PlotLegend : UserControl, IWizardView, IComponentTextInitialization
    {
        /// <summary>
        /// Plots whose items are listed, in connect order; Connect keeps duplicates out, and a
        /// Reset reload walks this order.
        /// </summary>
        protected readonly IList<IPlotView> m_connectedPlots;
        /// <summary>
        /// Flat list of the items of all connected plots and the grid's data source; the handlers
        /// index it by grid row index.
        /// </summary>
        protected readonly BindingList<DataItem> m_dataItems;
        private IDSLoggerManager m_logger;
        private DisplayFormatChooserDialog displayFormatDialog;
        private System.ComponentModel.IContainer components;
        protected DRAVEVIO.DriveStartup.Forms.DataGridView dataGridView;
        private DRAVEVIO.DriveStartup.Forms.ContextMenuStrip contextMenuTable;
        private System.Windows.Forms.ToolStripMenuItem MenuPasteItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem CopyPasteMenuItem;

        /// <summary>
        /// InitializeGrid needs the grid that InitializeComponent creates, and
        /// InitializeComponentText needs the dialog created just above.
        /// </summary>
        public PlotLegend()
        {
            m_connectedPlots = new List<IPlotView>();
            m_dataItems = new BindingList<DataItem>();
            displayFormatDialog = new DisplayFormatChooserDialog();
            InitializeComponent();
            InitializeGrid();
            InitializeComponentText();
        }

        public virtual Control Control => this;

        public virtual IDSLoggerManager LoggerManager
        {
            get { return m_logger; }
            set { m_logger = value; }
        }

        /// <summary>
        /// Replaces the logger on every call; a plot connected a second time adds no items again
        /// but still has its texts refreshed and its handler attached once.
        /// </summary>
        public virtual void Connect(IPlotView plot, IDSLoggerManager loggerManager)
        {
            m_logger = loggerManager;
            m_logger.DebugLog("Plot " + plot.Name + " loaded to Legend");
            if (!m_connectedPlots.Contains(plot))
            {
                m_connectedPlots.Add(plot);
                AddDataItems(plot);
            }
            InitializeComponentText();
            //first we need to be sure that we don't connect to the same plot twice, because then we get ex
            plot.DataItemsCollectionChanged -= DataItemsCollectionChanged;
            plot.DataItemsCollectionChanged += DataItemsCollectionChanged;
        }

        /// <summary>
        /// Expects a logger set through Connect or LoggerManager, since it logs first; the loop
        /// runs backwards because Disconnect removes from m_connectedPlots, so the remaining
        /// indexes stay valid.
        /// </summary>
        public virtual void DisconnectAll()
        {
            m_logger.DebugLog("Legend disconnected");
            for (int i = m_connectedPlots.Count - 1; i >= 0; i--)
            {
                Disconnect(m_connectedPlots[i]);
            }
            m_dataItems.Clear();
        }

        public virtual void InitializeComponentText()
        {
            // Connect calls this each time, so it can run after the control has been disposed and
            // must then do nothing.
            if (IsDisposed)
            {
                return;
            }
            if (displayFormatDialog != null) displayFormatDialog.InitializeComponentText();
            MenuPasteItem.Text = Translator.Translate("ID_MENU_COPY");
            CopyPasteMenuItem.Text = Translator.Translate("ID_MENU_PASTE");
            dataGridView.InitializeComponentText();
        }

        /// <summary>
        /// Setting DataSource first lets the grid generate one column per DataItem property, which
        /// the steps below then remove, insert, size and reorder by name.
        /// </summary>
        public virtual void InitializeGrid()
        {
            dataGridView.DataSource = m_dataItems;
            dataGridView.DataError -= new System.Windows.Forms.DataGridViewDataErrorEventHandler(OnDataGridViewDataError);
            dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(OnDataGridViewDataError);
            // Columns at positions 3 and 4 of the generated set are typed as double, so edits in
            // them are parsed as numbers; OnDataGridViewDataError checks the same two indexes.
            dataGridView.Columns[4].ValueType = typeof(double);
            dataGridView.Columns[3].ValueType = typeof(double);
            dataGridView.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.Beige;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            // Enabled is removed from the generated columns, and AdjustColumnsWidth
            // returns early unless that column exists again, so AddSpecificColumns in a subclass
            // must add it back for the width adjustment to run.
            dataGridView.Columns.Remove(dataGridView.Columns[nameof(DataItem.Enabled)]);
            // Index 0 makes the color column the first one.
            dataGridView.Columns.Insert(0, new DataGridViewColorColumn());
            AddSpecificColumns();
            // Widths come from ColumnWidthAttribute on the DataItem property matched by
            // DataPropertyName; columns with no matching property or no attribute keep their
            // width.
            var pb = TypeDescriptor.GetProperties(typeof(DataItem));
            foreach (DataGridViewColumn c in dataGridView.Columns)
            {
                PropertyDescriptor pp = pb.Find(c.DataPropertyName, true);
                if (pp != null)
                {
                    ColumnWidthAttribute columnWidthAttribute = pp.Attributes[typeof(ColumnWidthAttribute)] as ColumnWidthAttribute;
                    if (columnWidthAttribute != null)
                        c.Width = columnWidthAttribute.ColumnWidth;
                }
            }
            // Display order is set after the widths, and SetColumnsOrder needs the
            // TranslatedDisplayName, Current, Scale and Offset columns to exist.
            SetColumnsOrder();
            // Current gets a fixed mode here so that only AdjustColumnsWidth sizes it to its
            // content.
            dataGridView.Columns[nameof(DataItem.Current)].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // Offset fills the remaining width but never shrinks below its attribute width.
            dataGridView.Columns[nameof(DataItem.Offset)].MinimumWidth = dataGridView.Columns[nameof(DataItem.Offset)].Width;
            dataGridView.Columns[nameof(DataItem.Offset)].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Turned off after the layout so that later data source changes do not regenerate the
            // columns built above.
            dataGridView.AutoGenerateColumns = false;
            // Subscribing last means no handler fires for the binding and column changes made
            // during setup.
            SubscribeEvents();
        }

        /// <summary>
        /// Appends in the plot's order without checking for duplicates, so an item in two plots
        /// shows twice.
        /// </summary>
        protected virtual void AddDataItems(IPlotView plot)
        {
            foreach (var item in plot.ReadOnlyDataItems)
            {
                m_dataItems.Add(item);
            }
        }

        /// <summary>
        /// Called by InitializeGrid after the color column is inserted and before widths and order
        /// are applied; the base adds nothing.
        /// </summary>
        protected virtual void AddSpecificColumns()
        { }

        /// <summary>
        /// Runs after a binding completes and after a display format change, and does nothing until
        /// the Current, Enabled and TranslatedDisplayName columns all exist.
        /// </summary>
        protected virtual void AdjustColumnsWidth()
        {
            if (IsDisposed || dataGridView == null || dataGridView.Columns == null)
            {
                return;
            }
            if (dataGridView.Columns[nameof(DataItem.Current)] == null
                || dataGridView.Columns[nameof(DataItem.Enabled)] == null
                || dataGridView.Columns[nameof(DataItem.TranslatedDisplayName)] == null)
            {
                return;
            }
            // Saves the Enabled width so the resize below cannot change it.
            var a = dataGridView.Columns[nameof(DataItem.Enabled)].Width;
            dataGridView.Columns[nameof(DataItem.Enabled)].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // Switching to AllCellsExceptHeader sizes Current and TranslatedDisplayName to their
            // cells, and switching back to None keeps that width while leaving the columns free
            // for the later AutoResizeColumns pass.
            dataGridView.Columns[nameof(DataItem.Current)].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridView.Columns[nameof(DataItem.TranslatedDisplayName)].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridView.Columns[nameof(DataItem.Current)].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridView.Columns[nameof(DataItem.TranslatedDisplayName)].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridView.AutoResizeColumns();
            dataGridView.Columns[nameof(DataItem.Enabled)].Width = a;
        }

        /// <summary>
        /// Enables the delete menu item and decides whether a user row deletion is cancelled; the
        /// base always allows it.
        /// </summary>
        protected virtual bool CanDelete()
        {
            return true;
        }

        /// <summary>
        /// Each change is applied inside InvokeOnGui, since the bound list drives the grid; Reset
        /// rebuilds the whole list from every connected plot, not only the sender, and other
        /// actions such as Replace or Move are ignored.
        /// </summary>
        protected virtual void DataItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var action = e.Action;
            switch (action)
            {
                case NotifyCollectionChangedAction.Reset:
                    {
                        this.InvokeOnGui(() =>
                        {
                            m_dataItems.Clear();
                            foreach (var plot in m_connectedPlots)
                            {
                                AddDataItems(plot);
                            }
                        });
                        break;
                    }
                case NotifyCollectionChangedAction.Add:
                    {
                        this.InvokeOnGui(() => m_dataItems.AddRange(e.NewItems.Cast<DataItem>()));
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        this.InvokeOnGui(() => m_dataItems.RemoveRange(e.OldItems.Cast<DataItem>()));
                        break;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>
        /// Reacts only to ItemDeleted, which the list raises both for DeleteDataItemWithIndex and
        /// for rows the user deletes in the grid; while a cell is being edited no such events are
        /// raised.
        /// </summary>
        protected virtual void DataItemsListChangedHandler(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemDeleted:
                    {
                        CheckIfForSelectedItemMustBeRemove();
                        break;
                    }
            }
        }

        protected virtual void DeleteSelectedRows()
        {
            foreach (DataGridViewRow row in dataGridView.SelectedRows)
            {
                DeleteDataItemWithIndex(row.Index);
            }
        }

        /// <summary>
        /// Leaves the plot's items in m_dataItems; DisconnectAll clears them after all plots are
        /// gone.
        /// </summary>
        protected virtual void Disconnect(IPlotView plot)
        {
            m_connectedPlots.Remove(plot);
            plot.DataItemsCollectionChanged -= DataItemsCollectionChanged;
        }

        /// <summary>
        /// The managed cleanup also detaches from every connected plot so that their later
        /// collection changes no longer reach this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
            {
                return;
            }
            UnsubscribeEvents();
            if (displayFormatDialog != null)
            {
                displayFormatDialog.Dispose();
                displayFormatDialog = null;
            }
            if (components != null)
            {
                components.Dispose();
                components = null;
            }

            foreach (var plot in m_connectedPlots)
            {
                plot.DataItemsCollectionChanged -= DataItemsCollectionChanged;
            }
            m_connectedPlots.Clear();
            m_dataItems.Clear();
        }

        /// <summary>
        /// A negative or too large index appends the items at the end; otherwise they go in
        /// consecutively in their given order. With three menu items, initialIndex 1 and two new
        /// items, these take positions 1 and 2 and the old items at 1 and 2 move to 3 and 4.
        /// </summary>
        protected virtual void InsertContextMenuItems(int initialIndex, IEnumerable<ToolStripItem> items)
        {
            if ((items == null) || (items.Any() == false))
            {
                return;
            }

            if ((initialIndex < 0) || (initialIndex >= contextMenuTable.Items.Count))
            {
                contextMenuTable.Items.AddRange(items.ToArray());
                return;
            }
            int myIndex = initialIndex;
            foreach (var item in items)
            {
                contextMenuTable.Items.Insert(myIndex, item);
                ++myIndex;
            }
        }

        /// <summary>
        /// MenuPasteItem opens the format dialog for one item, so it needs exactly one selected
        /// row; CopyPasteMenuItem deletes rows and follows CanDelete.
        /// </summary>
        protected virtual void MenuOpening(CancelEventArgs e)
        {
            CopyPasteMenuItem.Enabled = CanDelete();
            MenuPasteItem.Enabled = (dataGridView.SelectedRows.Count == 1);
        }

        protected virtual void OnDataGridViewCellClick(DataGridViewCellEventArgs e)
        {
        }


        protected virtual void OnDataGridViewUserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
        }

        /// <summary>
        /// Cancelling here stops the grid from removing the row from the bound list.
        /// </summary>
        protected virtual void OnDataGridViewUserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            e.Cancel = !CanDelete();
        }

        /// <summary>
        /// Only these four display positions are set; the color column and the other columns take
        /// the remaining slots as the grid shifts them.
        /// </summary>
        protected virtual void SetColumnsOrder()
        {
            dataGridView.Columns[nameof(DataItem.TranslatedDisplayName)].DisplayIndex = 1;
            dataGridView.Columns[nameof(DataItem.Current)].DisplayIndex = 2;
            dataGridView.Columns[nameof(DataItem.Scale)].DisplayIndex = 4;
            dataGridView.Columns[nameof(DataItem.Offset)].DisplayIndex = 5;
        }

        /// <summary>
        /// Replaces the shown text of the Current column with the item's GetFormattedCurrentValue,
        /// or an empty string for a null item. The column index is looked up on each call, and row
        /// indexes outside the list are skipped; for example with three items, row 5 returns
        /// without changing the value.
        /// </summary>
        private void OnDataGridViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (dataGridView.IsDisposed)
            {
                return;
            }
            int currentColumnIndex = -1;
            DataGridViewColumn column = dataGridView.Columns[nameof(DataItem.Current)];
            if (column != null)
            {
                currentColumnIndex = column.Index;
            }
            if (e.ColumnIndex != currentColumnIndex)
            {
                return;
            }
            if (e.RowIndex <= -1 || e.RowIndex >= m_dataItems.Count)
            {
                return;
            }
            e.Value = m_dataItems[e.RowIndex]?.GetFormattedCurrentValue() ?? string.Empty;
            e.FormattingApplied = true;
        }

        /// <summary>
        /// A checkbox change is normally committed only when the cell is left; ending the edit on
        /// mouse up writes the toggle to the bound item at once.
        /// </summary>
        private void OnDataGridViewCellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex >= 0 && dataGridView.Columns[e.ColumnIndex].CellTemplate is DataGridViewCheckBoxCell)
            {
                dataGridView.EndEdit();
            }
        }

        /// <summary>
        /// Opens the format dialog preset with the item's current format and writes the choice back
        /// only on OK; invalidating the row reruns CellFormatting, and the widths are adjusted
        /// because the formatted text length can change.
        /// </summary>
        private void OnMenuPasteItemClick(object sender, System.EventArgs e)
        {
            if (dataGridView.SelectedRows.Count != 1)
            {
                return;
            }
            DataItem dataItem = m_dataItems[dataGridView.SelectedRows[0].Index];
            displayFormatDialog.SelectedFormat = dataItem.DisplayFormat;

            if (displayFormatDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            dataItem.DisplayFormat = displayFormatDialog.SelectedFormat;
            dataGridView.InvalidateRow(dataGridView.SelectedRows[0].Index);

            AdjustColumnsWidth();
        }

        /// <summary>
        /// Called once from InitializeGrid; only DataBindingComplete is removed before it is added.
        /// </summary>
        private void SubscribeEvents()
        {
            dataGridView.DataBindingComplete -= new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(OnDataGridViewDataBindingComplete);
            dataGridView.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(OnDataGridViewDataBindingComplete);
            dataGridView.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(OnDataGridViewUserDeletedRow);
            dataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(OnDataGridViewUserDeletingRow);
            m_dataItems.ListChanged += new System.ComponentModel.ListChangedEventHandler(DataItemsListChangedHandler);
            dataGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(OnDataGridViewCellBeginEdit);
            dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(OnDataGridViewCellEndEdit);
            dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(DataGridViewCellClickHandler);
            dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(OnDataGridViewCellFormatting);
            dataGridView.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(OnDataGridViewCellMouseUp);
        }

        private void OnContextMenuTableOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Discards any edit in progress and leaves edit mode before the menu items are
            // enabled.
            dataGridView.CancelEdit();
            dataGridView.EndEdit();
            MenuOpening(e);
        }

        private void OnDataGridViewDataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
        {
            // Only a FormatException in columns 3 or 4 shows a message and keeps the cell in edit
            // through e.Cancel; any other error returns without a message.
            if (e.ColumnIndex != 3 && e.ColumnIndex != 4)
            {
                return;
            }
            if (e.Exception.GetType() != typeof(System.FormatException))
            {
                return;
            }
            string text = string.Format("ID_DIAGSCOPE_EXCEPTION_WRONG_NUMBER_FORMAT", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            MessageBox.Show(Translator.Translate("ID_DIAGSCOPE_EXCEPTION_WRONG_NUMBER") + text);
            e.Cancel = true;
        }

        private void UnsubscribeEvents()
        {
            // Also removes the DataError handler that InitializeGrid attaches.
            dataGridView.DataBindingComplete -= new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(OnDataGridViewDataBindingComplete);
            dataGridView.UserDeletedRow -= new System.Windows.Forms.DataGridViewRowEventHandler(OnDataGridViewUserDeletedRow);
            dataGridView.UserDeletingRow -= new System.Windows.Forms.DataGridViewRowCancelEventHandler(OnDataGridViewUserDeletingRow);
            m_dataItems.ListChanged -= new System.ComponentModel.ListChangedEventHandler(DataItemsListChangedHandler);
            dataGridView.CellBeginEdit -= new System.Windows.Forms.DataGridViewCellCancelEventHandler(OnDataGridViewCellBeginEdit);
            dataGridView.CellEndEdit -= new System.Windows.Forms.DataGridViewCellEventHandler(OnDataGridViewCellEndEdit);
            dataGridView.CellClick -= new System.Windows.Forms.DataGridViewCellEventHandler(DataGridViewCellClickHandler);
            dataGridView.CellFormatting -= new System.Windows.Forms.DataGridViewCellFormattingEventHandler(OnDataGridViewCellFormatting);
            dataGridView.CellMouseUp -= new System.Windows.Forms.DataGridViewCellMouseEventHandler(OnDataGridViewCellMouseUp);
            dataGridView.DataError -= new System.Windows.Forms.DataGridViewDataErrorEventHandler(OnDataGridViewDataError);
        }
        private void OnDataGridViewDataBindingComplete(object sender, System.Windows.Forms.DataGridViewBindingCompleteEventArgs e)
        {
            // A single edited item does not trigger a resize; resets, additions and removals do.
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                return;
            }
            AdjustColumnsWidth();
        }
        private void OnDataGridViewCellBeginEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e)
        {
            // List change events stay off while a cell is edited, so no rebinding happens during
            // the edit.
            m_dataItems.RaiseListChangedEvents = false;
        }
        private void DataGridViewCellClickHandler(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            OnDataGridViewCellClick(e);
        }
        private void OnDataGridViewCellEndEdit(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // Events are turned back on, and the ResetBindings posted with BeginInvoke runs after
            // the grid has finished ending the edit, refreshing every row, including changes made
            // while events were off.
            m_dataItems.RaiseListChangedEvents = true;
            BeginInvoke(new Action(() => m_dataItems.ResetBindings()));
        }
        private void DeleteDataItemWithIndex(int index)
        {
            // Removes the item from its owner first; the list removal then raises ItemDeleted,
            // which syncs the remaining plots.
            var dataItem = m_dataItems[index];
            dataItem.Owner.RemoveDataItem(dataItem);
            m_dataItems.Remove(dataItem);
        }

        private void OnCopyPasteMenuItemClick(object sender, System.EventArgs e)
        {
            DeleteSelectedRows();
        }

        private void CheckIfForSelectedItemMustBeRemove()
        {
            // Removes from each plot the items the legend list no longer holds: with a plot
            // holding A, B and C and the list holding A and C, the plot is asked to remove B. This
            // also covers rows deleted by the grid itself, which only leave the bound list.
            foreach (var connectedPlot in m_connectedPlots)
            {
                var forRemove = connectedPlot.ReadOnlyDataItems.Where(di => m_dataItems.Contains(di) == false).ToList();
                connectedPlot.RemoveRangeDataItems(forRemove);
            }
        }

        private void InitializeComponent()
        {
            dataGridView = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            contextMenuTable = new DRAVEVIO.DriveStartup.Forms.ContextMenuStrip();
            MenuPasteItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            CopyPasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(dataGridView)).BeginInit();
            contextMenuTable.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridView
            // 
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.ContextMenuStrip = contextMenuTable;
            dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridView.Location = new System.Drawing.Point(0, 0);
            dataGridView.Name = "dataGridView";
            dataGridView.RowHeadersVisible = false;
            dataGridView.Size = new System.Drawing.Size(227, 172);
            dataGridView.TabIndex = 0;
            // 
            // contextMenuTable
            // 
            contextMenuTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { MenuPasteItem, toolStripSeparator1, CopyPasteMenuItem });
            contextMenuTable.Name = "contextMenuTable";
            contextMenuTable.Size = new System.Drawing.Size(161, 76);
            contextMenuTable.Opening += new System.ComponentModel.CancelEventHandler(OnContextMenuTableOpening);
            // 
            // MenuPasteItem
            // 
            MenuPasteItem.Name = "MenuPasteItem";
            MenuPasteItem.Size = new System.Drawing.Size(160, 22);
            MenuPasteItem.Text = "ID_MENU_COPY";
            MenuPasteItem.Click += new System.EventHandler(OnMenuPasteItemClick);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(157, 6);
            toolStripSeparator1.Visible = false;
            // 
            // CopyPasteMenuItem
            // 
            CopyPasteMenuItem.Name = "CopyPasteMenuItem";
            CopyPasteMenuItem.Size = new System.Drawing.Size(160, 22);
            CopyPasteMenuItem.Text = "ID_MENU_PASTE";
            CopyPasteMenuItem.Click += new System.EventHandler(OnCopyPasteMenuItemClick);
            // 
            // PlotLegend
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(dataGridView);
            Name = "PlotViewPerfectLegend";
            Size = new System.Drawing.Size(227, 172);
            ((System.ComponentModel.ISupportInitialize)(dataGridView)).EndInit();
            contextMenuTable.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
