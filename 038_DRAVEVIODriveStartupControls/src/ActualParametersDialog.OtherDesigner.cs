/*
 * Builds the dialog's layout: a read-only grid fills the space under a toolbar, and several
 * context-menu items share the toolbar buttons' click handlers.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
    {
        /// <summary>
        /// Layout stays suspended until every item is set. The grid is added before the toolbar, so
        /// the toolbar docks at the top first and the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActualParametersDialog));
            this.DataGrid = new DRAVEVIO.DriveStartup.Forms.DataGridView();
            this.GridContextMenu = new DRAVEVIO.DriveStartup.Forms.ContextMenuStrip();
            this.GridContextMenuItemResetMonitoring = new System.Windows.Forms.ToolStripMenuItem();
            this.GridContextMenuItemShowName = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowNameToolstripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.GridContextMenuItemExportReport = new System.Windows.Forms.ToolStripMenuItem();
            this.GridContextMenuItemKeepMonitoring = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowBookmarkedToolstripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.GridContextMenuItemShowOnlyBookmarks = new System.Windows.Forms.ToolStripMenuItem();
            this.GridContextMenuItemCopyName = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorForCopyingMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.GridContextMenuItemFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.FilterCategorySeparator = new System.Windows.Forms.ToolStripSeparator();
            this.GridContextMenuItemSize = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStrip = new DRAVEVIO.DriveStartup.Forms.ToolStrip();
            this.StickyFilterButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.ParametersSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.ResetMonitoringButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.HideNameButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.PrintReportButton = new System.Windows.Forms.ToolStripButton();
            this.ButtonSeparator = new DRAVEVIO.DriveStartup.Forms.ToolStripSeparator();
            this.ExportReportButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.KeepMonitoringButton = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.BookmarksSeparator = new DRAVEVIO.DriveStartup.Forms.ToolStripSeparator();
            this.ShowOnlyBookmarkedButtons = new DRAVEVIO.DriveStartup.Forms.ToolStripButton();
            this.FilterButton = new DRAVEVIO.DriveStartup.Forms.ToolStripDropDownButton();
            ((System.ComponentModel.ISupportInitialize)(this.DataGrid)).BeginInit();
            this.GridContextMenu.SuspendLayout();
            this.ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // DataGrid
            // 
            this.DataGrid.AllowUserToAddRows = false;
            this.DataGrid.AllowUserToDeleteRows = false;
            this.DataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGrid.ContextMenuStrip = this.GridContextMenu;
            this.DataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataGrid.Location = new System.Drawing.Point(0, 25);
            this.DataGrid.Name = "DataGrid";
            this.DataGrid.ReadOnly = true;
            this.DataGrid.RowHeadersVisible = false;
            this.DataGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.DataGrid.Size = new System.Drawing.Size(292, 248);
            this.DataGrid.TabIndex = 1;
            this.DataGrid.SizeChanged += new System.EventHandler(this.DataGridViewSizeChanged);
            // 
            // GridContextMenu
            // 
            this.GridContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.GridContextMenuItemResetMonitoring,
            this.GridContextMenuItemShowName,
            this.ShowNameToolstripSeparator,
            this.GridContextMenuItemExportReport,
            this.GridContextMenuItemKeepMonitoring,
            this.ShowBookmarkedToolstripSeparator,
            this.GridContextMenuItemShowOnlyBookmarks,
            this.GridContextMenuItemCopyName,
            this.SeparatorForCopyingMenuItem,
            this.GridContextMenuItemFilter,
            this.FilterCategorySeparator,
            this.GridContextMenuItemSize});
            this.GridContextMenu.Name = "RmsRefContextMenu";
            this.GridContextMenu.Size = new System.Drawing.Size(166, 204);
            this.GridContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnGridContextMenuOpening);
            // 
            // GridContextMenuItemResetMonitoring
            // 
            this.GridContextMenuItemResetMonitoring.Name = "GridContextMenuItemResetMonitoring";
            resources.ApplyResources(this.GridContextMenuItemResetMonitoring, "GridContextMenuItemResetMonitoring");
            this.GridContextMenuItemResetMonitoring.Size = new System.Drawing.Size(165, 22);
            this.GridContextMenuItemResetMonitoring.Click += new System.EventHandler(this.OnResetMonitoringClick);
            // 
            // GridContextMenuItemShowName
            // 
            this.GridContextMenuItemShowName.Name = "GridContextMenuItemShowName";
            resources.ApplyResources(this.GridContextMenuItemShowName, "GridContextMenuItemShowName");
            this.GridContextMenuItemShowName.Size = new System.Drawing.Size(165, 22);
            this.GridContextMenuItemShowName.Click += new System.EventHandler(this.OnHideNameClick);
            // 
            // ShowNameToolstripSeparator
            // 
            this.ShowNameToolstripSeparator.Name = "ShowNameToolstripSeparator";
            this.ShowNameToolstripSeparator.Size = new System.Drawing.Size(162, 6);
            // 
            // GridContextMenuItemExportReport
            // 
            this.GridContextMenuItemExportReport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.GridContextMenuItemExportReport.Name = "GridContextMenuItemExportReport";
            resources.ApplyResources(this.GridContextMenuItemExportReport, "GridContextMenuItemExportReport");
            this.GridContextMenuItemExportReport.Size = new System.Drawing.Size(165, 22);
            this.GridContextMenuItemExportReport.Click += new System.EventHandler(this.OnExportReportClick);
            // 
            // GridContextMenuItemKeepMonitoring
            // 
            this.GridContextMenuItemKeepMonitoring.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.GridContextMenuItemKeepMonitoring.Name = "GridContextMenuItemKeepMonitoring";
            resources.ApplyResources(this.GridContextMenuItemKeepMonitoring, "GridContextMenuItemKeepMonitoring");
            this.GridContextMenuItemKeepMonitoring.Size = new System.Drawing.Size(165, 22);
            this.GridContextMenuItemKeepMonitoring.Click += new System.EventHandler(this.OnKeepMonitoringClick);
            // 
            // ShowBookmarkedToolstripSeparator
            // 
            this.ShowBookmarkedToolstripSeparator.Name = "ShowBookmarkedToolstripSeparator";
            this.ShowBookmarkedToolstripSeparator.Size = new System.Drawing.Size(162, 6);
            // 
            // GridContextMenuItemShowOnlyBookmarks
            // 
            this.GridContextMenuItemShowOnlyBookmarks.Name = "GridContextMenuItemShowOnlyBookmarks";
            resources.ApplyResources(this.GridContextMenuItemShowOnlyBookmarks, "GridContextMenuItemShowOnlyBookmarks");
            this.GridContextMenuItemShowOnlyBookmarks.Size = new System.Drawing.Size(165, 22);
            this.GridContextMenuItemShowOnlyBookmarks.Click += new System.EventHandler(this.OnShowOnlyBookmarkedClick);
            // 
            // GridContextMenuItemCopyName
            // 
            this.GridContextMenuItemCopyName.Name = "GridContextMenuItemCopyName";
            resources.ApplyResources(this.GridContextMenuItemCopyName, "GridContextMenuItemCopyName");
            this.GridContextMenuItemCopyName.Size = new System.Drawing.Size(165, 22);
            this.GridContextMenuItemCopyName.Click += new System.EventHandler(this.OnCopyClick);
            // 
            // SeparatorForCopyingMenuItem
            // 
            this.SeparatorForCopyingMenuItem.Name = "SeparatorForCopyingMenuItem";
            this.SeparatorForCopyingMenuItem.Size = new System.Drawing.Size(162, 6);
            // 
            // GridContextMenuItemFilter
            // 
            this.GridContextMenuItemFilter.Enabled = false;
            this.GridContextMenuItemFilter.Name = "GridContextMenuItemFilter";
            resources.ApplyResources(this.GridContextMenuItemFilter, "GridContextMenuItemFilter");
            this.GridContextMenuItemFilter.Size = new System.Drawing.Size(165, 22);
            this.GridContextMenuItemFilter.Visible = false;
            // 
            // FilterCategorySeparator
            // 
            this.FilterCategorySeparator.Name = "FilterCategorySeparator";
            this.FilterCategorySeparator.Size = new System.Drawing.Size(162, 6);
            this.FilterCategorySeparator.Visible = false;
            // 
            // GridContextMenuItemSize
            // 
            this.GridContextMenuItemSize.Name = "GridContextMenuItemSize";
            resources.ApplyResources(this.GridContextMenuItemSize, "GridContextMenuItemSize");
            this.GridContextMenuItemSize.Size = new System.Drawing.Size(165, 22);
            this.GridContextMenuItemSize.Click += new System.EventHandler(this.OnGridContextMenuItemSizeOnClick);
            // 
            // ToolStrip
            // 
            this.ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StickyFilterButton,
            this.ParametersSeparator,
            this.ResetMonitoringButton,
            this.HideNameButton,
            this.PrintReportButton,
            this.ButtonSeparator,
            this.ExportReportButton,
            this.KeepMonitoringButton,
            this.BookmarksSeparator,
            this.ShowOnlyBookmarkedButtons,
            this.FilterButton});
            this.ToolStrip.Location = new System.Drawing.Point(0, 0);
            this.ToolStrip.Name = "ToolStrip";
            this.ToolStrip.Size = new System.Drawing.Size(292, 25);
            this.ToolStrip.TabIndex = 0;
            this.ToolStrip.Text = "ToolStrip";
            // 
            // StickyFilterButton
            // 
            resources.ApplyResources(this.StickyFilterButton, "StickyFilterButton");
            this.StickyFilterButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.StickyFilterButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.StickyFilterButton.Name = "StickyFilterButton";
            this.StickyFilterButton.Size = new System.Drawing.Size(23, 22);
            this.StickyFilterButton.Click += new System.EventHandler(this.OnStickyClick);
            // 
            // ParametersSeparator
            // 
            this.ParametersSeparator.Name = "ParametersSeparator";
            this.ParametersSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // ResetMonitoringButton
            // 
            resources.ApplyResources(this.ResetMonitoringButton, "ResetMonitoringButton");
            this.ResetMonitoringButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ResetMonitoringButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ResetMonitoringButton.Name = "ResetMonitoringButton";
            this.ResetMonitoringButton.Size = new System.Drawing.Size(23, 22);
            this.ResetMonitoringButton.Click += new System.EventHandler(this.OnResetMonitoringClick);
            // 
            // HideNameButton
            // 
            this.HideNameButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.HideNameButton, "HideNameButton");
            this.HideNameButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.HideNameButton.Name = "HideNameButton";
            this.HideNameButton.Size = new System.Drawing.Size(23, 22);
            this.HideNameButton.Click += new System.EventHandler(this.OnHideNameClick);
            // 
            // PrintReportButton
            // 
            this.PrintReportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.PrintReportButton, "PrintReportButton");
            this.PrintReportButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PrintReportButton.Name = "PrintReportButton";
            this.PrintReportButton.Size = new System.Drawing.Size(23, 22);
            this.PrintReportButton.Click += new System.EventHandler(this.OnPrintReportClick);
            // 
            // ButtonSeparator
            // 
            this.ButtonSeparator.Name = "ButtonSeparator";
            this.ButtonSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // ExportReportButton
            // 
            this.ExportReportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ExportReportButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            resources.ApplyResources(this.ExportReportButton, "ExportReportButton");
            this.ExportReportButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ExportReportButton.Name = "ExportReportButton";
            this.ExportReportButton.Size = new System.Drawing.Size(23, 22);
            this.ExportReportButton.Click += new System.EventHandler(this.OnExportReportClick);
            // 
            // KeepMonitoringButton
            // 
            this.KeepMonitoringButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.KeepMonitoringButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            resources.ApplyResources(this.KeepMonitoringButton, "KeepMonitoringButton");
            this.KeepMonitoringButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.KeepMonitoringButton.Name = "KeepMonitoringButton";
            this.KeepMonitoringButton.Size = new System.Drawing.Size(23, 22);
            this.KeepMonitoringButton.Click += new System.EventHandler(this.OnKeepMonitoringClick);
            // 
            // BookmarksSeparator
            // 
            this.BookmarksSeparator.Name = "BookmarksSeparator";
            this.BookmarksSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // ShowOnlyBookmarkedButtons
            // 
            this.ShowOnlyBookmarkedButtons.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.ShowOnlyBookmarkedButtons, "ShowOnlyBookmarkedButtons");
            this.ShowOnlyBookmarkedButtons.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ShowOnlyBookmarkedButtons.Name = "ShowOnlyBookmarkedButtons";
            this.ShowOnlyBookmarkedButtons.Size = new System.Drawing.Size(23, 22);
            this.ShowOnlyBookmarkedButtons.Click += new System.EventHandler(this.OnShowOnlyBookmarkedClick);
            // 
            // FilterButton
            // 
            this.FilterButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.FilterButton, "FilterButton");
            this.FilterButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.FilterButton.Name = "FilterButton";
            this.FilterButton.Size = new System.Drawing.Size(29, 22);
            // 
            // ActualParametersDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.Controls.Add(this.DataGrid);
            this.Controls.Add(this.ToolStrip);
            this.Name = "ActualParametersDialog";
            ((System.ComponentModel.ISupportInitialize)(this.DataGrid)).EndInit();
            this.GridContextMenu.ResumeLayout(false);
            this.ToolStrip.ResumeLayout(false);
            this.ToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
