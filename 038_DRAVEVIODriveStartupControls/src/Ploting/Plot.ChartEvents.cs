/*
 * Handles the Plot control's chart events. It sets the Y axis look range and corrects proposed
 * zoom views. It reacts to mouse, resize, font and zoom-reset events. It keeps chart series in
 * step with a collection of data items, whose property changes are subscribed on add and
 * unsubscribed on remove; every item or property change redraws that item's series and then calls
 * UpdateRanges. Two background worker handlers run loading and saving, wrapping each call with
 * begin, error and completion callbacks.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        /// <summary>
        /// The two arguments serve as the lowest and highest Y values. A nice range from the helper
        /// is used when it is non-empty; otherwise the current axis limits are nudged by fixed
        /// percentage rules below.
        /// </summary>
        private void AdjustLookRange(double minSelectedXValue, double maxSelectedXValue)
        {
            Axis axisY = m_chart.ChartAreas[0].AxisY;

            var range = PlotExtensions.CalculateNiceLookRange(minSelectedXValue, maxSelectedXValue, double.NaN, double.NaN);
            // A NaN end also fails this test, so the fallback rules run.
            if (range.Item1 < range.Item2)
            {
                axisY.Minimum = Math.Round(range.Item1);
                axisY.Maximum = Math.Round(range.Item2);
                return;
            }

            var min = Math.Round(minSelectedXValue);
            var max = Math.Round(maxSelectedXValue);

            // A rounded minimum of zero or more pins the axis at zero. For a negative minimum
            // below 91% of the current limit, the axis grows by 10% of whichever is lower. For
            // example, with the current limit at -100 and min -95, the limit becomes -110.
            if (min >= 0)
            {
                axisY.Minimum = 0;
            }
            else
            {
                var barrierForMinimum = axisY.Minimum * 0.91;
                if (min < barrierForMinimum)
                {
                    if (min < axisY.Minimum)
                        axisY.Minimum = min + (min * 0.1);
                    else
                        axisY.Minimum = axisY.Minimum + (axisY.Minimum * 0.1);
                }
                else if (min <= -10)
                {
                    // A minimum at or below -10 that lies inside the barrier tightens the axis
                    // only when it is above 60% of the current limit. For example, with the
                    // current limit at -100 and min -50, the limit becomes -55. Values between -10
                    // and -1 leave the limit unchanged.
                    if (min > axisY.Minimum * 0.6)
                        axisY.Minimum = min + (min * 0.1);
                }
                else if (min >= -1)
                {
                    axisY.Minimum = -10;
                }
            }

            // Mirrors the minimum rules. With the current maximum at 100, a max of 120 gives 132,
            // and a max of 50 gives 55. A max of 1 or less sets the limit to 10.
            var barrierForMaximum = axisY.Maximum * 0.91;
            if (max > barrierForMaximum)
            {
                if (max > axisY.Maximum)
                    axisY.Maximum = max + (max * 0.1);
                else
                    axisY.Maximum = axisY.Maximum + (axisY.Maximum * 0.1);
            }
            else if (max >= 10)
            {
                if (max < axisY.Maximum * 0.6)
                    axisY.Maximum = max + (max * 0.1);
            }
            else if (max <= 1)
            {
                axisY.Maximum = 10;
            }
        }

        private double GetMaxRangeValue()
        {
            // DefaultIfEmpty supplies one null for an empty collection, so the result is NaN
            // instead of Max throwing.
            return m_dataItems.DefaultIfEmpty().Max(i => i == null ? double.NaN : i.EndingPoint);
        }

        private double GetMinRangeValue()
        {
            return m_dataItems.DefaultIfEmpty().Min(i => i == null ? double.NaN : i.StartingPoint);
        }

        /// <summary>
        /// Corrects the proposed view in place. When CalculateActualZoom rejects it, a zero size
        /// becomes the full length in seconds on the X axis or 0.001 elsewhere. Any other size is
        /// multiplied by ten until accepted, for example 0.0001, then 0.001, then 0.01. The
        /// position is then left unsnapped.
        /// </summary>
        private void m_chart_AxisViewChanged(object sender, ViewEventArgs e)
        {
            if (double.IsNaN(e.NewSize))
                return;

            if (!PlotExtensions.CalculateActualZoom(e))
            {
                while (!PlotExtensions.CalculateActualZoom(e))
                {
                    if (e.NewSize == 0)
                    {
                        ChartArea chartArea = m_chart.ChartAreas.FirstOrDefault();
                        if (chartArea != null && e.Axis == chartArea.AxisX)
                            e.NewSize = LengthInSeconds;
                        else
                            e.NewSize = 0.001;
                    }
                    else
                    {
                        e.NewSize = e.NewSize * 10;
                    }
                }
                return;
            }

            double axisMinimumRange = double.NaN, axisMaximumRange = double.NaN;
            // Only X axes are bounded by the data span, from the earliest starting point to the
            // latest ending point. Other axes pass NaN bounds.
            if (e.Axis.AxisName == AxisName.X || e.Axis.AxisName == AxisName.X2)
            {
                axisMinimumRange = GetMinRangeValue();
                axisMaximumRange = GetMaxRangeValue();
            }

            var range = PlotExtensions.CalculateNiceLookRange(e.NewPosition, e.NewPosition + e.NewSize, axisMinimumRange, axisMaximumRange);

            // When either end comes back NaN, the proposed view stays as it was.
            if (double.IsNaN(range.Item1) || double.IsNaN(range.Item2))
                return;

            e.NewPosition = range.Item1;
            e.NewSize = range.Item2 - range.Item1;
        }

        private void OnAxisViewChanged(object sender, ViewEventArgs e)
        {
            OnViewChangedByUser();
            Chart.Invalidate();
        }

        private void m_chart_MouseDown(object sender, MouseEventArgs e)
        {
            HandleMouseDown(e);
        }

        private void m_chart_MouseUp(object sender, MouseEventArgs e)
        {
            // The point is recorded on release, in axis values rather than pixels.
            m_dragStartPoint = ScreenToChartPoint(e);
        }

        private PointF m_dragStartPoint;

        // The mouse position in the values of the main axes.
        private PointF ScreenToChartPoint(MouseEventArgs e) =>
            new PointF((float)ChartArea.AxisX.PixelPositionToValue(e.X), (float)ChartArea.AxisY.PixelPositionToValue(e.Y));

        // Titles are shown only while the chart is taller than the space they take.
        private void AjustTitlesForSize()
        {
            foreach (Title title in m_Chart.Titles)
                title.Visible = m_Chart.Height > 2 * title.Font.Height;
        }

        private void ApplyFont()
        {
            foreach (Title title in m_Chart.Titles)
                title.Font = Font;
        }

        private void m_chart_Resize(object sender, EventArgs e)
        {
            // The designer gets no title visibility changes.
            if (DesignMode)
                return;

            AjustTitlesForSize();
        }

        private void ResetZoomRange()
        {
            ResetZoom();
        }

        private void Plot_FontChanged(object sender, EventArgs e)
        {
            ApplyFont();
        }

        private void OnZoomReset(object sender, EventArgs e)
        {
            // Axis adjustment is marshalled to the GUI thread, while UpdateRanges runs on the
            // calling thread.
            this.InvokeOnGui(AdjustAxises);
            UpdateRanges();
        }

        private void OnDataItemChanged(object sender, EventArgs eventArgs)
        {
            DataItem dataItem = sender as DataItem;
            if (null == dataItem)
                return;

            UpdateSeries(dataItem);

            UpdateRanges();
        }

        private void OnDataItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach (DataItem item in e.OldItems)
                    {
                        // Unsubscribing stops removed items from redrawing their series on later
                        // property changes.
                        item.PropertyChanged -= OnDataSeriesPropertyChanged;
                        OnDataItemRemoved(item);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset event carries no old items, so every series is cleared at once.
                    RemoveAllSeries();
                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (DataItem item in e.NewItems)
                    {
                        // The index comes from the insertion's starting position before the item
                        // is subscribed and added.
                        item.Index = e.NewStartingIndex;
                        item.PropertyChanged += OnDataSeriesPropertyChanged;
                        OnDataItemAdded(item);
                    }
                    break;
            }

            // Every action is forwarded, including Move and Replace, which get no per-item
            // handling above.
            OnDataItemsCollectionChanged(e);
        }

        private void OnDataSeriesPropertyChanged(object sender, EventArgs eventArgs)
        {
            DataItem dataItem = sender as DataItem;
            if (null == dataItem)
                return;

            UpdateSeries(dataItem);

            UpdateRanges();
        }

        private void m_rqWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any other argument type returns without running any callback.
            DeserializeArgument arg = e.Argument as DeserializeArgument;
            if (arg == null)
                return;
            // The begin callback runs before loading, outside the try block, so an exception it
            // throws does not reach OnError or OnCompleted.
            if (arg.OnBegin != null)
                arg.OnBegin();
            try
            {
                // Failures are logged and handed to OnError; OnCompleted runs whether or not loading
                // succeeded.
                Deserialize(arg);
            }
            catch (Exception ex)
            {
                LoggerManager.LogError(ex);
                if (arg.OnError != null)
                {
                    arg.OnError(ex);
                }
            }
            finally
            {
                if (arg.OnCompleted != null)
                {
                    arg.OnCompleted();
                }
            }
        }

        private void m_rqWorker_DoWork2(object sender, DoWorkEventArgs e)
        {
            SerializeArgument arg = e.Argument as SerializeArgument;
            // Any other argument type returns without running any callback. OnBegin again runs
            // outside the try block.
            if (arg == null)
                return;
            if (arg.OnBegin != null)
                arg.OnBegin();
            try
            {
                // Same error handling as loading: log, report through OnError, then always call
                // OnCompleted.
                Serialize(arg);
            }
            catch (Exception ex)
            {
                LoggerManager.LogError(ex);
                if (arg.OnError != null)
                {
                    arg.OnError(ex);
                }
            }
            finally
            {
                if (arg.OnCompleted != null)
                {
                    arg.OnCompleted();
                }
            }
        }

        private void UpdateLengthInSeconds()
        {
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, before
            // scaling to milliseconds. For example, 2.5 seconds gives 2000. The value is captured
            // before the GUI-thread call.
            var lengthInSeconds = Convert.ToInt32(LengthInSeconds);
            this.InvokeOnGui(() => XAxisLength = lengthInSeconds * 1000);
        }
    }
}
