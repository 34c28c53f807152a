/*
 * Supplies part of the Plot user control: a shared lock object, the name exposed through
 * IPlotView, routines that clear and refresh the chart, and the construction of the chart, its
 * context menu, a switch button and two background workers. ClearPlot holds the lock while it
 * empties the title, data items, series and cursors, with chart layout suspended throughout.
 * RefreshPlot updates chart areas, axis titles and cursors without taking the lock.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// Control to display different types of plots
    /// </summary>
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        #region Constructors

        /// <summary>
        /// Initializes the static members of the <see cref="Plot"/> class.
        /// </summary>
        static Plot()
        {
            // The lock is static, so all Plot instances share it and a ClearPlot on one plot waits
            // while any other holds it.
            m_syncRoot = new object();
        }

        #endregion

        #region IPlotView Members

        /// <inheritdoc />
        string IPlotView.Name
        {
            get
            {
                // The interface member hands back the control's own Name.
                return Name;
            }
        }

        #endregion

        #region Implementation

        #region Plot

        /// <summary>
        /// Removes all data items, series and cursors from the plot.
        /// </summary>
        private void ClearPlot()
        {
            lock (m_syncRoot)
            {
                chart.SuspendLayout();
                // The finally block resumes layout even if a removal step throws, so the chart is
                // not left suspended.
                try
                {
                    PlotTitle = string.Empty;
                    m_dataItems.Clear();
                    RemoveAllSeries();
                    chart.Invalidate();
                    RemoveAllCursors();
                    // The legend is updated last, once series and cursors are gone, so it reflects
                    // the emptied chart.
                    UpdateLegend();
                }
                finally
                {
                    chart.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Updates the chart areas, the axes titles and the cursors of the plot.
        /// </summary>
        private void RefreshPlot()
        {
            UpdateChartAreas();
            UpdateAxesTitle();
            chart.Invalidate();
            // Cursors are updated after the chart areas and axis titles, and outside the lock that
            // ClearPlot takes.
            UpdateCursors();
        }

        #endregion

        #region Component initialization

        /// <summary>
        /// Creates and lays out the child controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Plot));
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Title title = new System.Windows.Forms.DataVisualization.Charting.Title();
            this.toolTip = new DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.firstMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.secondMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cursorSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.addCursorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeCursorStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plotAreaSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.addPlotAreaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chart = new ChartStub();
            this.btnControlSwitch = new DRAVEVIO.DriveStartup.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chart)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.firstMenuItem,
                this.secondMenuItem,
                this.cursorSeparator,
                this.addCursorToolStripMenuItem,
                this.removeCursorStripMenuItem,
                this.plotAreaSeparator,
                this.addPlotAreaToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(161, 126);
            // 
            // firstMenuItem
            // 
            this.firstMenuItem.Image = Properties.Resources.FirstMenuItemImage;
            this.firstMenuItem.Name = "firstMenuItem";
            this.firstMenuItem.Size = new System.Drawing.Size(160, 22);
            this.firstMenuItem.Text = "First";
            this.firstMenuItem.Click += new System.EventHandler(this.FirstMenuItem_Click);
            // 
            // secondMenuItem
            // 
            this.secondMenuItem.Image = Properties.Resources.SecondMenuItemImage;
            this.secondMenuItem.Name = "secondMenuItem";
            this.secondMenuItem.Size = new System.Drawing.Size(160, 22);
            this.secondMenuItem.Text = "Second";
            this.secondMenuItem.Click += new System.EventHandler(this.SecondMenuItem_Click);
            // 
            // cursorSeparator
            // 
            this.cursorSeparator.Name = "cursorSeparator";
            this.cursorSeparator.Size = new System.Drawing.Size(157, 6);
            // 
            // addCursorToolStripMenuItem
            // 
            this.addCursorToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("addCursorToolStripMenuItem.Image")));
            this.addCursorToolStripMenuItem.Name = "addCursorToolStripMenuItem";
            this.addCursorToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.addCursorToolStripMenuItem.Text = "Add cursor";
            this.addCursorToolStripMenuItem.Click += new System.EventHandler(this.AddCursorToolStripMenuItem_Click);
            // 
            // removeCursorStripMenuItem
            // 
            this.removeCursorStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("removeCursorStripMenuItem.Image")));
            this.removeCursorStripMenuItem.Name = "removeCursorStripMenuItem";
            this.removeCursorStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.removeCursorStripMenuItem.Text = "Remove cursor";
            this.removeCursorStripMenuItem.Click += new System.EventHandler(this.RemoveCursorStripMenuItem_Click);
            // 
            // plotAreaSeparator
            // 
            this.plotAreaSeparator.Name = "plotAreaSeparator";
            this.plotAreaSeparator.Size = new System.Drawing.Size(157, 6);
            // 
            // addPlotAreaToolStripMenuItem
            // 
            this.addPlotAreaToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("addPlotAreaToolStripMenuItem.Image")));
            this.addPlotAreaToolStripMenuItem.Name = "addPlotAreaToolStripMenuItem";
            this.addPlotAreaToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
            this.addPlotAreaToolStripMenuItem.Text = "Add plot area";
            this.addPlotAreaToolStripMenuItem.Click += new System.EventHandler(this.AddPlotAreaToolStripMenuItem_Click);
            // 
            // chart
            // 
            this.chart.BackColor = System.Drawing.Color.WhiteSmoke;
            this.chart.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.TopBottom;
            this.chart.BorderlineColor = System.Drawing.Color.FromArgb(26, 59, 105);
            this.chart.BorderlineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
            this.chart.BorderlineWidth = 2;
            chartArea.AxisX.LabelStyle.Format = "G";
            chartArea.AxisX.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisX.Title = "Time";
            chartArea.AxisX.TitleForeColor = System.Drawing.Color.FromArgb(26, 59, 105);
            chartArea.AxisY.LabelStyle.Format = "G";
            chartArea.AxisY.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.AxisY.MajorGrid.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea.BackColor = System.Drawing.Color.Transparent;
            chartArea.CursorX.Interval = 0.001D;
            chartArea.CursorX.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            chartArea.CursorX.IsUserEnabled = true;
            chartArea.CursorY.Interval = 0.0001D;
            chartArea.CursorY.IntervalType = System.Windows.Forms.DataVisualization.Charting.DateTimeIntervalType.Number;
            chartArea.CursorY.IsUserEnabled = true;
            chartArea.Name = "Default";
            this.chart.ChartAreas.Add(chartArea);
            this.chart.ContextMenuStrip = this.contextMenuStrip;
            this.chart.Dock = System.Windows.Forms.DockStyle.Fill;
            legend.Alignment = System.Drawing.StringAlignment.Center;
            legend.BackColor = System.Drawing.Color.White;
            legend.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
            legend.IsTextAutoFit = false;
            legend.MaximumAutoSize = 3F;
            legend.Name = "Default";
            legend.TableStyle = System.Windows.Forms.DataVisualization.Charting.LegendTableStyle.Tall;
            this.chart.Legends.Add(legend);
            this.chart.Location = new System.Drawing.Point(0, 0);
            this.chart.Name = "chart";
            this.chart.Size = new System.Drawing.Size(507, 316);
            this.chart.TabIndex = 0;
            this.chart.Text = "chart";
            title.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold);
            title.ForeColor = System.Drawing.Color.FromArgb(26, 59, 105);
            title.Name = "Default";
            title.ShadowColor = System.Drawing.Color.FromArgb(32, 0, 0, 0);
            title.ShadowOffset = 1;
            title.Text = "Plot";
            this.chart.Titles.Add(title);
            this.chart.Click += new System.EventHandler(this.Chart_Click);
            this.chart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Chart_MouseDown);
            this.chart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Chart_MouseMove);
            chartArea.IsSameFontSizeForAllAxes = true;
            // 
            // btnControlSwitch
            // 
            this.btnControlSwitch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnControlSwitch.BackColor = System.Drawing.Color.Transparent;
            this.btnControlSwitch.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnControlSwitch.Image = Properties.Resources.DropLeftRight;
            this.btnControlSwitch.Location = new System.Drawing.Point(487, 296);
            this.btnControlSwitch.Name = "btnControlSwitch";
            this.btnControlSwitch.Size = new System.Drawing.Size(16, 16);
            this.btnControlSwitch.TabIndex = 6;
            this.btnControlSwitch.UseVisualStyleBackColor = false;
            this.btnControlSwitch.Click += new System.EventHandler(this.BtnControlSwitch_Click);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
            // 
            // backgroundWorker2
            // 
            this.backgroundWorker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker2_DoWork);
            // 
            // Plot
            // 
            this.Controls.Add(this.btnControlSwitch);
            this.Controls.Add(this.chart);
            this.Name = "Plot";
            this.Size = new System.Drawing.Size(507, 316);
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chart)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
