/*
 * Sets up the chart when the control loads and handles its context-menu actions: hiding the cursor
 * area, exporting, and zooming. It also clears data, removes series and moves or resizes axis
 * views. The zoom handlers wrap ZoomIn and ZoomOut between BeginChartUpdate and EndChartUpdate.
 * The X-axis label format switches between a default and an original format, and
 * m_axisXLabelStyleFormatChanged makes each switch apply only once. AdjustAxises and RefreshPlot
 * are run through Invoke, so they execute on the control's UI thread.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// Control to visualize the collected data.
    /// </summary>
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        private void plot_Load(object sender, EventArgs e)
        {
            Chart.Clear();
            // Leaves exactly one custom legend item with one empty, left-aligned text cell;
            // First() finds it only because the list was just cleared.
            Chart.Legend.CustomItems.Clear();
            Chart.Legend.CustomItems.Add(new LegendItem());
            Chart.Legend.CustomItems.First().Cells.Add(new LegendCell(LegendCellType.Text, string.Empty, ContentAlignment.MiddleLeft));
            Chart.ChartArea.AxisX.Minimum = 0d;
            Chart.ChartArea.AxisY.Minimum = 0d;
        }

        private void hideCursorMenuItem_Click(object sender, EventArgs e)
        {
            m_cursorArea.Visible = false;
        }

        private void RemoveAllSeries()
        {
            // Removes from the end so that removing an item does not shift the indices still to be
            // visited.
            for (int index = m_plotChart.Series.Count - 1; index >= 0; index--)
            {
                m_plotChart.Series.RemoveAt(index);
            }
        }

        private void exportMenuItem_Click(object sender, EventArgs e)
        {
            ExportFileDialog.FileName = string.Empty;
            if (ExportFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // FilterIndex is 1-based, so the first filter exports data and any other filter
            // exports an image.
            if (ExportFileDialog.FilterIndex != 1)
            {
                ExportImage(ExportFileDialog.FileName);
                return;
            }

            ExportData(ExportFileDialog.FileName, false);
        }

        private void ClearDataItem(DataItem dataItem)
        {
            dataItem.Clear();
            // NaN restores automatic scaling of the secondary Y axis before the auto values are
            // recomputed.
            m_plotChart.ChartArea.AxisY2.Maximum = double.NaN;
            m_plotChart.ResetAutoValues();
            Invoke(new Action(AdjustAxises));
        }

        private void SetAxisView(Axis axis, double position, double size, DateTimeIntervalType sizeType = DateTimeIntervalType.Auto)
        {
            axis.ScaleView.SizeType = sizeType;
            axis.ScaleView.Position = position;
            axis.ScaleView.Size = size;
        }

        private void InvokeRefreshPlot()
        {
            Invoke(new Action(RefreshPlot));
        }

        private void SetXAxisViewSize(double size)
        {
            // A size of zero becomes NaN, which clears the view size instead of setting a
            // zero-width view.
            PlotArea.AxisX.ScaleView.Size = size == 0d ? double.NaN : size;
            PlotArea.RecalculateAxesScale();
        }

        private void AdjustAxisView(Axis axis, int position)
        {
            if (axis == null)
            {
                return;
            }

            double size = Math.Abs(axis.ScaleView.ViewMaximum - axis.ScaleView.ViewMinimum);
            // The window is placed so the clicked value sits a quarter into it; a view of 0..100
            // clicked at 50 gives start 25 and range 25..125 before rounding.
            double start = axis.PixelPositionToValue(position) - size / 4d;
            bool isXAxis = axis.AxisName == AxisName.X || axis.AxisName == AxisName.X2;
            // Only X axes pass a tick count and minimum; other axes pass NaN for both.
            double numberOfTicks = isXAxis ? NumberOfTicks : double.NaN;
            double minimumValue = isXAxis ? MinimumValue : double.NaN;

            Tuple<double, double> range = PlotExtensions.CalculateNiceLookRange(start, start + size, numberOfTicks, minimumValue);
            start = range.Item1;
            size = range.Item2 - range.Item1;

            // Skips the zoom when no usable range could be calculated.
            if (double.IsNaN(size) || double.IsNaN(start))
            {
                return;
            }

            axis.ScaleView.Zoom(start, size, DateTimeIntervalType.Auto, true);
        }

        protected virtual void RestoreXAxisDefaultLabelStyleFormat()
        {
            if (!m_axisXLabelStyleFormatChanged)
            {
                return;
            }

            PlotArea.AxisX.LabelStyle.Format = OriginalXAxisLabelFormat;
            m_axisXLabelStyleFormatChanged = false;
        }

        protected virtual void SetXAxisDefaultLabelStyleFormat()
        {
            if (m_axisXLabelStyleFormatChanged)
            {
                return;
            }

            PlotArea.AxisX.LabelStyle.Format = DefaultXAxisLabelFormat;
            m_axisXLabelStyleFormatChanged = true;
        }

        private void zoomInMenuItem_Click(object sender, EventArgs e)
        {
            BeginChartUpdate();
            ZoomIn();
            EndChartUpdate();
        }

        private void zoomOutMenuItem_Click(object sender, EventArgs e)
        {
            BeginChartUpdate();
            ZoomOut();
            EndChartUpdate();
        }
    }
}
