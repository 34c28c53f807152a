/*
 * Builds the plot's chart, context menu, switch button and background workers, and supplies the
 * zoom, axis and clipboard helpers that the rest of the partial class calls. A right-click on the
 * chart stores the pointer position. The X and Y Values menu items then zoom that axis in around
 * the stored point, halving the visible span. Each such zoom goes through PerformViewChange, so
 * OnViewChangedByUser runs after it. Axis limits are reset by setting them to NaN, and chart click
 * and mouse events are raised again as the plot's own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using Cursor = System.Windows.Forms.DataVisualization.Charting.Cursor;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using Point = System.Drawing.Point;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class Plot
    {
        // The fields the pieces use, each declared once; the other names the pieces read it under point at it.
        protected System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripGraph;
        private ToolStripMenuItem xValsMenu, yValsMenu, toolStripMenuItemExportToClipboard;
        // Items of another version's menu that this menu does not show; only their texts are set.
        private ToolStripMenuItem zoomInMenuStripButton = new ToolStripMenuItem(), AutoScaleX = new ToolStripMenuItem(), AddAnchoringMenuItem = new ToolStripMenuItem();
        private readonly List<DataItem> DataItemsLegend = new List<DataItem>();
        protected ToolStripMenuItem addCursorToolStripMenuItem, removeCursorStripMenuItem;
        private ToolStripSeparator toolStripMenuItemSeparator2, toolStripMenuItemSeparator;
        private ChartStub chart;
        protected DRAVEVIO.DriveStartup.Forms.Button btnControlSwitch;
        private BackgroundWorker bgWorker, bgWorker2;
        protected DataItemCollection m_dataItems;
        protected ChartCursorArea m_cursorArea;
        protected PlotPrinter m_printer;
        protected System.IO.Abstractions.IFileSystem m_fileSystem;
        protected DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization.IPlotSerializationManager m_serializationManager;
        protected DRAVEVIO.DriveStartup.IMemoryUtils m_memoryUtils;
        private DRAVEVIO.DriveStartup.Utils.IDSLoggerManager m_loggerManager;
        protected DRAVEVIO.DriveStartup.WizardEngine.IUIService m_uiService;
        protected DRAVEVIO.DriveStartup.IMemoryInterruptManager m_memoryInterruptManager;
        protected DRAVEVIO.DriveStartup.Services.Api.Device.IDeviceConnectivityService m_deviceConnectivityService;
        protected ISignalsPlotSubscriptionManager m_plotSubscriptionManager;
        private static SaveFileDialog m_imageSaveDialog;
        private static CommentsDialog m_commentsDialog;
        private int m_xAxisLength;
        private bool m_axisXLabelStyleFormatChanged;
        /// <summary>
        /// NaN until the first right-click, so an axis zoom chosen before any right-click does
        /// nothing, because ZoomAxisIn returns early on NaN.
        /// </summary>
        private PointF m_contextMenuLocation = new PointF(float.NaN, float.NaN);
        private string InfoLabel;
        private Palette BackgroundPalette;
        private Chart m_Chart => chart;
        private Chart m_chart => chart;
        private Chart chrtTrend => chart;
        private Chart ActiveChart => chart;
        private ChartArea TrendChartArea => ChartArea;
        private System.Windows.Forms.ContextMenuStrip plotMenu => contextMenuStripGraph;
        private DRAVEVIO.DriveStartup.Forms.ToolTip toolTip => toolTip1;
        private const string exportToClipboardMenuItemCaption = "Export to Clipboard";
        private readonly List<DataItem> _plotDataForRemoval = new List<DataItem>();
        private bool _coloringData;

        private void btnControlSwitch_Click(object sender, EventArgs e) => SwitchPlotControler();

        private void chart_MouseDown(object sender, MouseEventArgs e)
        {
            // Where the context menu opens: the zoom and cursor items act there.
            if (e.Button == MouseButtons.Right)
                m_contextMenuLocation = e.Location;
            // Every button press is passed on here, not only the right button; the location is
            // stored before this call.
            m_chart_MouseDown(sender, e);
        }

        private void removeCursorStripMenuItem_Click(object sender, EventArgs e)
        {
            // Turns the cursor off through the cursor area, then invalidates so the next paint
            // draws the chart without it.
            m_cursorArea.CursorEnabled = false;
            Chart.Invalidate();
        }

        // Zoom and axis helpers the pieces call, written from their callers.
        private void PerformViewChange(Action change)
        {
            // The change is applied before the notification, so handlers of OnViewChangedByUser
            // already see the new view.
            change();
            OnViewChangedByUser();
        }

        private void ZoomAxis(Axis axis, double position, double size, DateTimeIntervalType sizeType)
        {
            // The final true saves the current view in the axis zoom history, which is what lets
            // ZoomReset(1) step back to it.
            axis.ScaleView.Zoom(position, size, sizeType, true);
        }

        private void ZoomAxisIn(Axis axis, float pixel)
        {
            if (float.IsNaN(pixel))
                return;
            double value = axis.PixelPositionToValue(pixel);
            // Halves the visible span and centres it on the clicked value: with a view of 0 to 10
            // and a click at 4, size is 5 and the new view runs from 1.5 to 6.5.
            double size = (axis.ScaleView.ViewMaximum - axis.ScaleView.ViewMinimum) / 2;
            PerformViewChange(() => ZoomAxis(axis, value - size / 2, size, DateTimeIntervalType.Auto));
        }

        private void ZoomOutOneLevel()
        {
            // ZoomReset(1) undoes one saved zoom step per axis, while ResetZoom's ZoomReset(0)
            // drops the whole history back to the unzoomed view.
            ChartArea.AxisX.ScaleView.ZoomReset(1);
            ChartArea.AxisY.ScaleView.ZoomReset(1);
        }

        private void ResetZoom()
        {
            ChartArea.AxisX.ScaleView.ZoomReset(0);
            ChartArea.AxisY.ScaleView.ZoomReset(0);
        }

        private void ResetAxisX()
        {
            // NaN limits make the chart derive the axis range from the data again.
            ChartArea.AxisX.Minimum = double.NaN;
            ChartArea.AxisX.Maximum = double.NaN;
        }

        private void ResetAxes()
        {
            ResetAxisX();
            ChartArea.AxisY.Minimum = double.NaN;
            ChartArea.AxisY.Maximum = double.NaN;
        }

        // The recorded length in seconds: the latest end of the data items.
        private double LengthInSeconds => CalculateXMax();

        // The X axis length is kept in milliseconds; the view shows it in seconds.
        private void UpdateXAxis() => SetXAxisViewSize(m_xAxisLength / 1000d);

        /// <summary>
        /// The lowest MinDisplayedY over all data items; CalculateYMax mirrors it with
        /// MaxDisplayedY.
        /// </summary>
        private double CalculateYMin() => m_dataItems.Min(item => item.MinDisplayedY);

        private double CalculateYMax() => m_dataItems.Max(item => item.MaxDisplayedY);

        private void AdjustYAxis(double yMin, double yMax)
        {
            // Equal or reversed limits leave the axis as it was: a flat signal with yMin = yMax =
            // 3 keeps the previous Y range.
            if (yMin < yMax)
            {
                ChartArea.AxisY.Minimum = yMin;
                ChartArea.AxisY.Maximum = yMax;
            }
        }

        // The chart's starting state (constructor, RefreshUI): no series, axes reset, the X view of the set length.
        private void InitializeChart()
        {
            RemoveAllSeries();
            ResetAxes();
            UpdateXAxis();
        }

        // Texts are translated once the control is loaded.
        private void OnPlotLoad(object sender, EventArgs e) => InitializeComponentText();

        // The context menu's X / Y items zoom that axis in where the menu was opened.
        private void xValsMenu_Click(object sender, EventArgs e) => ZoomAxisIn(ChartArea.AxisX, m_contextMenuLocation.X);

        private void yValsMenu_Click(object sender, EventArgs e) => ZoomAxisIn(ChartArea.AxisY, m_contextMenuLocation.Y);

        // Mouse input on the chart is passed on as the plot's own.
        private void chart_Click(object sender, EventArgs e) => OnClick(e);

        private void chart_MouseMove(object sender, MouseEventArgs e) => OnMouseMove(e);

        private void HandleMouseDown(MouseEventArgs e) => OnMouseDown(e);

        // A changed item is drawn again. Items notify also on each cursor move (Current), so nothing
        // heavier runs here: the axes are fitted by the data flush and the zoom reset.
        private void UpdateSeries(DataItem dataItem) => Chart.Invalidate();

        /// <summary>
        /// Repaints only the control itself; the chart's axes are not recomputed here.
        /// </summary>
        private void UpdateRanges() => Invalidate();

        // The memory threshold follows the plot's estimated size, as the monitoring flush sets it (raised only).
        private static void SetThreshold(Plot plot) => plot.m_memoryInterruptManager?.SetMinAvailableMemoryInMBIfLower(plot.EstimatePlotSizeInMemoryInMB());

        private void ExportToClipboard(object sender, EventArgs e)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                // Renders the current chart to PNG in memory, then rewinds the stream so
                // Image.FromStream reads from the first byte.
                Chart.SaveImage(stream, ChartImageFormat.Png);
                stream.Position = 0;
                Clipboard.SetImage(Image.FromStream(stream));
            }
        }


        /// <summary>
        /// Creates every child control, adds the menu items in their display order, styles the
        /// chart area, legend and title, and hooks the handlers above. Layout and chart
        /// initialization stay suspended until the end so the settings are applied together. The
        /// cursor intervals of 0.001 on X and 0.0001 on Y set the step the user cursor snaps to.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Plot));
            ChartArea chartArea1 = new ChartArea();
            Legend legend1 = new Legend();
            Title title1 = new Title();
            this.toolTip1 = new DRAVEVIO.DriveStartup.Forms.ToolTip(this.components);
            this.contextMenuStripGraph = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.xValsMenu = new ToolStripMenuItem();
            this.yValsMenu = new ToolStripMenuItem();
            this.toolStripMenuItemSeparator2 = new ToolStripSeparator();
            this.addCursorToolStripMenuItem = new ToolStripMenuItem();
            this.removeCursorStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItemSeparator = new ToolStripSeparator();
            this.toolStripMenuItemExportToClipboard = new ToolStripMenuItem();
            this.chart = new ChartStub();
            this.btnControlSwitch = new DRAVEVIO.DriveStartup.Forms.Button();
            this.bgWorker = new BackgroundWorker();
            this.bgWorker2 = new BackgroundWorker();
            this.contextMenuStripGraph.SuspendLayout();
            ((ISupportInitialize)(this.chart)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuStripGraph
            // 
            this.contextMenuStripGraph.Items.AddRange(new ToolStripItem[] {
            xValsMenu,
            yValsMenu,
            toolStripMenuItemSeparator2,
            addCursorToolStripMenuItem,
            removeCursorStripMenuItem,
            toolStripMenuItemSeparator,
            toolStripMenuItemExportToClipboard});
            this.contextMenuStripGraph.Name = "ContextMenuStripGraph";
            this.contextMenuStripGraph.Size = new Size(161, 126);
            // 
            // xValsMenu
            // 
            this.xValsMenu.Image = Properties.Resources.XValues;
            this.xValsMenu.Name = "toolStripMenuItem1";
            this.xValsMenu.Size = new Size(160, 22);
            this.xValsMenu.Text = "X Values";
            this.xValsMenu.Click += new EventHandler(this.xValsMenu_Click);
            // 
            // yValsMenu
            // 
            this.yValsMenu.Image = Properties.Resources.YValues;
            this.yValsMenu.Name = "yValsMenu";
            this.yValsMenu.Size = new Size(160, 22);
            this.yValsMenu.Text = "Y Values";
            this.yValsMenu.Click += new EventHandler(this.yValsMenu_Click);
            // 
            // toolStripMenuItemSeparator2
            // 
            toolStripMenuItemSeparator2.Name = "SeparatorBeforeAddCursor";
            toolStripMenuItemSeparator2.Size = new System.Drawing.Size(157, 6);
            // 
            // addCursorToolStripMenuItem
            // 
            this.addCursorToolStripMenuItem.Image = ((Image)(resources.GetObject("addCursorToolStripMenuItem.Image")));
            this.addCursorToolStripMenuItem.Name = "addCursorToolStripMenuItem";
            this.addCursorToolStripMenuItem.Size = new Size(160, 22);
            this.addCursorToolStripMenuItem.Text = "Add Cursor";
            this.addCursorToolStripMenuItem.Click += new EventHandler(this.SetCursorMenuItem_Click);
            // 
            // removeCursorStripMenuItem
            // 
            this.removeCursorStripMenuItem.Image = ((Image)(resources.GetObject("removeCursorStripMenuItem.Image")));
            this.removeCursorStripMenuItem.Name = "removeCursorStripMenuItem";
            this.removeCursorStripMenuItem.Size = new Size(160, 22);
            this.removeCursorStripMenuItem.Text = "Remove Cursor";
            this.removeCursorStripMenuItem.Click += new EventHandler(this.removeCursorStripMenuItem_Click);
            // 
            // toolStripMenuItemSeparator
            // 
            this.toolStripMenuItemSeparator.Name = "SeparatorBeforeExportToClipboard";
            this.toolStripMenuItemSeparator.Size = new Size(157, 6);
            // 
            // toolStripMenuItemExportToClipboard
            // 
            this.toolStripMenuItemExportToClipboard.Image = ((Image)(resources.GetObject("toolStripMenuItemExportToClipboard.Image")));
            this.toolStripMenuItemExportToClipboard.Name = "ExportToClipboard";
            this.toolStripMenuItemExportToClipboard.Size = new Size(160, 22);
            this.toolStripMenuItemExportToClipboard.Text = exportToClipboardMenuItemCaption;
            this.toolStripMenuItemExportToClipboard.Click += new EventHandler(this.ExportToClipboard);
            // 
            // chart
            // 
            this.chart.BackColor = Color.WhiteSmoke;
            this.chart.BackGradientStyle = GradientStyle.TopBottom;
            this.chart.BorderlineColor = Color.FromArgb(26, 59, 105);
            this.chart.BorderlineDashStyle = ChartDashStyle.Solid;
            this.chart.BorderlineWidth = 2;
            chartArea1.AxisX.LabelStyle.Format = "N3";
            chartArea1.AxisX.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea1.AxisX.MajorGrid.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea1.AxisX.Title = "Time";
            chartArea1.AxisX.TitleForeColor = Color.FromArgb(26, 59, 105);
            chartArea1.AxisY.LabelStyle.Format = "N3";
            chartArea1.AxisY.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea1.AxisY.MajorGrid.LineColor = Color.FromArgb(64, 64, 64, 64);
            chartArea1.BackColor = Color.Transparent;
            chartArea1.CursorX.Interval = 0.001;
            chartArea1.CursorX.IntervalType = DateTimeIntervalType.Number;
            chartArea1.CursorX.IsUserEnabled = true;
            chartArea1.CursorY.Interval = 0.0001;
            chartArea1.CursorY.IntervalType = DateTimeIntervalType.Number;
            chartArea1.CursorY.IsUserEnabled = true;
            chartArea1.Name = "ChartArea1";
            this.chart.ChartAreas.Add(chartArea1);
            this.chart.ContextMenuStrip = this.contextMenuStripGraph;
            this.chart.Dock = DockStyle.Fill;
            legend1.Alignment = StringAlignment.Center;
            legend1.BackColor = Color.White;
            legend1.Docking = Docking.Bottom;
            legend1.IsTextAutoFit = false;
            legend1.MaximumAutoSize = 3F;
            legend1.Name = "ChartArea1";
            legend1.TableStyle = LegendTableStyle.Tall;
            this.chart.Legends.Add(legend1);
            this.chart.Location = new Point(0, 0);
            this.chart.Name = "chart";
            this.chart.Size = new Size(507, 316);
            this.chart.TabIndex = 0;
            this.chart.Text = "chart";
            title1.Font = new Font("Verdana,Arial,Helvetica,sans-serif",
                12F, FontStyle.Bold);
            title1.ForeColor = Color.FromArgb(26, 59, 105);
            title1.Name = "ChartArea1";
            title1.ShadowColor = Color.FromArgb(32, 0, 0, 0);
            title1.ShadowOffset = 1;
            title1.Text = "Plot";
            this.chart.Titles.Add(title1);
            this.chart.Click += new EventHandler(this.chart_Click);
            this.chart.MouseDown += new MouseEventHandler(this.chart_MouseDown);
            this.chart.MouseMove += new MouseEventHandler(this.chart_MouseMove);
            chartArea1.IsSameFontSizeForAllAxes = true;
            // 
            // btnControlSwitch
            // 
            btnControlSwitch.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnControlSwitch.BackColor = Color.Transparent;
            btnControlSwitch.FlatStyle = FlatStyle.Flat;
            btnControlSwitch.Image = Properties.Resources.Y2Axis;
            btnControlSwitch.Location = new Point(487, 296);
            btnControlSwitch.Name = "btnControlSwitch";
            btnControlSwitch.Size = new Size(16, 16);
            btnControlSwitch.TabIndex = 6;
            btnControlSwitch.TabStop = false;
            btnControlSwitch.Click += new EventHandler(this.btnControlSwitch_Click);
            // 
            // bgWorker
            // 
            this.bgWorker.DoWork += new DoWorkEventHandler(this.m_rqWorker_DoWork);
            // 
            // bgWorker2
            // 
            this.bgWorker2.DoWork += new DoWorkEventHandler(this.m_rqWorker_DoWork2);
            // 
            // Plot
            // 
            this.Controls.Add(btnControlSwitch);
            this.Controls.Add(chart);
            this.Name = "Plot";
            this.Size = new Size(507, 316);
            this.contextMenuStripGraph.ResumeLayout(false);
            ((ISupportInitialize)(this.chart)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
