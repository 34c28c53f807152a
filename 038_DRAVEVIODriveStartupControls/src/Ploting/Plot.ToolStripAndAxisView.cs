/*
 * Handles the trend plot's toolbar and axis interactions: clearing and exporting the chart, hiding
 * the cursor line, and adjusting axis views and X-axis label formats. Toolbar and configuration
 * event handlers hand off to private helpers that work on the chart's series, its first chart area
 * and its axes. Some paths call Invoke so that axis adjustment or redrawing runs synchronously on
 * the control's UI thread. The X-axis label format switches between two states tracked by
 * m_axisXLabelStyleFormatChanged, so each setter changes the format only when the state differs.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Properties;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    /// <summary>
    /// This control is use to show trend data.
    /// </summary>
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        #region Event Handler

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void clearPlotToolStripButton_Click(object sender, EventArgs e)
        {
            ActiveChart.Series.Clear();
            // The legend is reset to one custom item with a single empty text cell, not left with
            // no items.
            ActiveChart.Legends[0].CustomItems.Clear();
            ActiveChart.Legends[0].CustomItems.Add(new LegendItem());
            ActiveChart.Legends[0].CustomItems.First().Cells.Add(new LegendCell(LegendCellType.Text, string.Empty, ContentAlignment.MiddleLeft));
            // Both secondary axes get their minimum pinned back to zero after the series are
            // removed.
            ActiveChart.ChartAreas[0].AxisY2.Minimum = 0d;
            ActiveChart.ChartAreas[0].AxisX2.Minimum = 0d;
        }

        private static void SetCursorLine(ChartCursorArea area, bool enabled) => area.CursorEnabled = enabled;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_cursorArea_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the cursor area turns off its cursor line.
            SetCursorLine(m_cursorArea, false);                      
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void exportToolStripButton_Click(object sender, EventArgs e)
        {
            SaveImageDialog.FileName = string.Empty;
            if (SaveImageDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // FilterIndex counts from 1, so the first filter entry exports text and any other
            // entry saves an image.
            if (SaveImageDialog.FilterIndex != 1)
            {
                SaveImage(SaveImageDialog.FileName);
            }
            else
            {
                SaveToTxtFile(SaveImageDialog.FileName);
            }
        }
        #endregion

        #region Private Helper Methods 

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveAllSeries()
        {
            // Removing from the last index down keeps the indexes of the remaining series valid
            // during the loop.
            for (var index = chrtTrend.Series.Count - 1; index >= 0; index--)
            {
                chrtTrend.Series.RemoveAt(index);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayItem(DataItem item)
        {
            UpdateSeries(item);

            // A NaN maximum lets the Y axis scale itself again, and ResetAutoValues recomputes the
            // automatic values from the updated series.
            chrtTrend.ChartAreas[0].AxisY.Maximum = double.NaN;
            chrtTrend.ResetAutoValues();

            Invoke(new Action(AdjustAxises));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAxisScaleView(Axis axis, double position, double size, DateTimeIntervalType sizeType = DateTimeIntervalType.Auto)
        {
            axis.ScaleView.SizeType = sizeType;
            axis.ScaleView.Position = position;
            axis.ScaleView.Size = size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InvokeRefreshPlot()
        {
            Invoke(new Action(RedrawPlot));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetXAxisViewSize(double viewSize)
        {
            // A size of 0 becomes NaN, which clears the fixed view size rather than zooming to
            // zero width.
            TrendChartArea.AxisX.ScaleView.Size = viewSize == 0d ? double.NaN : viewSize;
            TrendChartArea.RecalculateAxesScale();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustXAxieRange(Axis axis, int index)
        {
            double interval, point, axisMinValue, axisMaxValue;
            Tuple<double, double> axisMinAndMaxValue;

            if (axis == null)
            {
                return;
            }

            // Both start and width come from the current view, and the start is set so the cursor
            // indicator sits a quarter of the way into it. With a view of 100..200 and the cursor
            // at 500: interval 100, point 475, and the requested range is 475..575 before
            // adjustment.
            interval = Math.Abs(axis.ScaleView.ViewMaximum - axis.ScaleView.ViewMinimum);
            point = m_cursorArea.IndicatorAxisXPosition - interval / 4d;

            // Only X and X2 get range bounds; any other axis passes NaN for both.
            if (axis.AxisName == AxisName.X || axis.AxisName == AxisName.X2)
            {
                axisMinValue = GetMinRangeValue();
                axisMaxValue = GetMaxRangeValue();
            }
            else
            {
                axisMinValue = double.NaN;
                axisMaxValue = double.NaN;
            }

            // The adjusted range's first item becomes the new start, and its width is the second
            // item minus the first.
            axisMinAndMaxValue = PlotExtensions.CalculateNiceLookRange(point, point + interval, axisMinValue, axisMaxValue);
            point = axisMinAndMaxValue.Item1;
            interval = axisMinAndMaxValue.Item2 - axisMinAndMaxValue.Item1;

            // If the adjusted range gives NaN, the current view is left as it is.
            if (double.IsNaN(interval) || double.IsNaN(point))
            {
                return;
            }

            // Passing true for saveState records this zoom in the view's zoom history.
            axis.ScaleView.Zoom(point, interval, DateTimeIntervalType.Auto, true);
        }

        #region Plot Time Axis Label

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void RestoreXAxisDefaultLabelStyleFormat()
        {
            // This does nothing unless the custom format was applied earlier, which keeps it
            // paired with SetXAxisDefaultLabelStyleFormat.
            if (m_axisXLabelStyleFormatChanged == false)
            {
                return;
            }

            TrendChartArea.AxisX.LabelStyle.Format = GetDefaultLabelStyleFormat();
            m_axisXLabelStyleFormatChanged = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetXAxisDefaultLabelStyleFormat()
        {
            if (m_axisXLabelStyleFormatChanged == true)
            {
                return;
            }

            TrendChartArea.AxisX.LabelStyle.Format = GetLabelStyleFormat();

            m_axisXLabelStyleFormatChanged = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void toolStripSplitButton_DropDownOpened(object sender, EventArgs e)
        {
            // Layout is suspended so that the axis changes are laid out once, after AdjustAxises
            // returns.
            SuspendLayout();
            AdjustAxises();
            ResumeLayout();
        }
        #endregion

        #endregion

        #region Ui
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void manualAxisYConf_Changed(object sender, EventArgs e)
        {
            // The axes are re-adjusted each time a manual Y-axis setting changes, with layout
            // suspended during the update.
            SuspendLayout();
            AdjustAxises();
            ResumeLayout();
        }
        #endregion
    }
}
