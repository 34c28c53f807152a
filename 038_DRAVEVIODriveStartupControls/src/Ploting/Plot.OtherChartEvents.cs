/*
 * Event handlers and helpers that keep the plot's chart in step with its data items, user input
 * and background work. Axis view changes are corrected before they apply: sizes are widened until
 * valid, then snapped to a nice-looking range that is bounded on X by the data items' earliest and
 * latest times. Collection and property changes on data items add, remove or refresh plot lines
 * and tick lengths. Serialize and deserialize work runs on worker threads and reports start,
 * failure and completion through the fields of its argument object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Xml.Serialization;

using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.WizardEngine;

using System.Collections.Specialized;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
  public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
  {
    /// <summary>
    /// Sets the secondary Y axis range. A usable nice range is taken as is. Otherwise the bounds
    /// only grow or shrink past thresholds, leaving 10% headroom. For example, with the axis at
    /// -20..50, data of -50..100 gives -55..110. Data of -5..47 keeps -20 and gives a maximum of
    /// 55. Data of 3..20 gives 0..22.
    /// </summary>
    private void AdjustValueAxisRange(double minimum, double maximum)
    {
      Tuple<double, double> niceRange = PlotExtensions.CalculateNiceLookRange(minimum, maximum, double.NaN, double.NaN);
      Axis axis = this.ChartArea.AxisY2;
      // An empty or inverted nice range falls through to the step-wise rules below.
      if (niceRange.Item1 < niceRange.Item2)
      {
        axis.Minimum = NormalizeAxisValue(niceRange.Item1);
        axis.Maximum = NormalizeAxisValue(niceRange.Item2);
        return;
      }

      double newMinimum = NormalizeAxisValue(minimum);
      double newMaximum = NormalizeAxisValue(maximum);

      if (newMinimum < 0)
      {
        if (newMinimum < axis.Minimum * 0.91)
        {
          if (newMinimum < axis.Minimum)
            axis.Minimum = newMinimum + newMinimum * 0.1;
          else
            axis.Minimum = axis.Minimum + axis.Minimum * 0.1;
        }
        else if (newMinimum <= -10)
        {
          if (newMinimum > axis.Minimum * 0.6)
            axis.Minimum = newMinimum + newMinimum * 0.1;
        }
        else if (newMinimum >= -1)
        {
          axis.Minimum = -10;
        }
      }
      else
      {
        // A non-negative minimum always pins the axis to start at zero.
        axis.Minimum = 0;
      }

      if (newMaximum > axis.Maximum * 0.91)
      {
        if (newMaximum > axis.Maximum)
          axis.Maximum = newMaximum + newMaximum * 0.1;
        else
          axis.Maximum = axis.Maximum + axis.Maximum * 0.1;
      }
      else if (newMaximum >= 10)
      {
        if (newMaximum < axis.Maximum * 0.6)
          axis.Maximum = newMaximum + newMaximum * 0.1;
      }
      else if (newMaximum <= 1)
      {
        axis.Maximum = 10;
      }
    }
    private double GetMaxTime()
    {
      // DefaultIfEmpty keeps Max from throwing on an empty list; the null item it then yields
      // gives NaN, as for an axis without limits.
      return this.m_dataItems.DefaultIfEmpty<DataItem>().Max<DataItem>((Func<DataItem, double>) (i => i == null ? double.NaN : i.Time));
    }
    /// <summary>
    /// Same as GetMaxTime, so an empty list gives NaN, which leaves the lower X limit unbounded.
    /// </summary>
    private double GetMinTime()
    {
      return this.m_dataItems.DefaultIfEmpty<DataItem>().Min<DataItem>((Func<DataItem, double>) (i => i == null ? double.NaN : i.Time));
    }
    private void OnChartAxisViewChanging(object sender, ViewEventArgs c)
    {
      // A NaN size can't be validated or scaled, so the change passes through untouched.
      if (double.IsNaN(c.NewSize))
        return;

      if (!IsViewSizeValid(c))
      {
        // Grows the requested size tenfold until it is valid. A zero size can't grow by scaling,
        // so it is first replaced: the X axis gets the walking window and other axes get 0.001.
        // After the loop the size is not snapped to a nice range.
        while (!IsViewSizeValid(c))
        {
          if (c.NewSize != 0)
          {
            c.NewSize = c.NewSize * 10;
          }
          else
          {
            var chartArea = this.Chart.ChartAreas.FirstOrDefault<ChartArea>();
            if (chartArea != null && c.Axis == chartArea.AxisX)
              c.NewSize = this.WalkingWindow;
            else
              c.NewSize = 0.001;
          }
        }
        return;
      }

      double limitMinimum = double.NaN;
      double limitMaximum = double.NaN;
      // Only time axes are clamped to the data; value axes get NaN limits.
      if (c.Axis.AxisName == AxisName.X || c.Axis.AxisName == AxisName.X2)
      {
        limitMinimum = GetMinTime();
        limitMaximum = GetMaxTime();
      }

      Tuple<double, double> range = PlotExtensions.CalculateNiceLookRange(c.NewPosition, c.NewPosition + c.NewSize, limitMinimum, limitMaximum);
      // If no nice range can be found, the view change is kept as requested.
      if (double.IsNaN(range.Item1) || double.IsNaN(range.Item2))
        return;

      c.NewPosition = range.Item1;
      c.NewSize = range.Item2 - range.Item1;
    }
    private void OnChartAxisViewChanged(object sender, ViewEventArgs c)
    {
      // Runs after the view is applied, so the overview and ticks see the final position and size.
      ReloadOverview();
      UpdateTickLengthes();
    }
    private void OnChartMouseMove(object sender, MouseEventArgs c)
    {
      FireLocationChangedEvent(c);
    }
    private void OnChartMouseDown(object sender, MouseEventArgs c)
    {
      m_mouseDownLocation = c.Location;
    }
    private void OnDisplayRangeRefreshRequested(object sender, EventArgs c)
    {
      if (this.canUpdateChart)
        return;
      RefreshDisplayRange();
    }
    private void ResetDisplayedRange()
    {
      m_dateTimes.Current.Reset();
      RefreshDisplayedRange(DisplayTimePeriod);
    }
    private void OnOverviewMarkerRequested(object sender, EventArgs c)
    {
      AddOverviewMarkerAndShowInfo();
    }
    private void OnChartLayoutChanged(object sender, EventArgs c)
    {
      // Axis adjustment touches chart state, so it is routed to the main thread; layout events may
      // come from elsewhere.
      SafelyInvokeOnMainThread(new Action(this.AdjustAxises));
      UpdateTickLengthes();
    }
    private void OnDataItemValueChangedHandler(object sender, EventArgs c)
    {
      DataItem dataItem = sender as DataItem;
      if (dataItem == null)
        return;
      OnDataItemValueChanged(dataItem);
      UpdateTickLengthes();
    }
    private void OnDataItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs c)
    {
      switch (c.Action)
      {
        case NotifyCollectionChangedAction.Add:
          // Every item added by one event gets the same NewStartingIndex, and each is bound to
          // this view before its line is created.
          foreach (DataItem dataItem in c.NewItems)
          {
            dataItem.Index = c.NewStartingIndex;
            dataItem.PlotView = this;
            this.AddPlotLine(dataItem);
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (DataItem dataItem in c.OldItems)
          {
            // The view link is cleared before the line is removed.
            dataItem.PlotView = null;
            this.RemovePlotLine(dataItem);
          }
          break;
        case NotifyCollectionChangedAction.Reset:
          this.ClearAllDataItems();
          break;
      }
      // Listeners are notified for every action, including Move and Replace, which change no plot
      // lines here.
      this.RaiseDataItemsChanged(c);
    }
    private void OnDataItemPropertyChanged(object sender, EventArgs c)
    {
      DataItem dataItem = sender as DataItem;
      if (dataItem == null)
        return;
      OnDataItemValueChanged(dataItem);
      UpdateTickLengthes();
    }
    private void OnDeserializeDoWork(object sender, DoWorkEventArgs c)
    {
      DeserializeArgument argument = c.Argument as DeserializeArgument;
      // An argument of the wrong type returns without setting either event, so no waiter is
      // signalled.
      if (argument == null)
        return;
      // Set before the work starts, so a caller waiting to know the job began is released at once.
      if (argument.StartedEvent != null)
        argument.StartedEvent.Set();
      try
      {
        DeserializeInSeparateThread(argument);
      }
      catch (Exception ex)
      {
        // Exceptions are published and passed to the caller's callback rather than left to the
        // worker's result.
        ExceptionManager.ExceptionManager.Publish(this.Who, ex);
        if (argument.OnError != null)
          argument.OnError(ex);
      }
      finally
      {
        // Set in finally, so waiters are released after success and after failure alike.
        if (argument.CompletedEvent != null)
          argument.CompletedEvent.Set();
      }
    }
    private void OnSerializeDoWork(object sender, DoWorkEventArgs c)
    {
      // Mirrors the deserialize handler: wrong arguments are ignored, and the same start, error
      // and completion signalling is used.
      SerializeArgument argument = c.Argument as SerializeArgument;
      if (argument == null)
        return;
      if (argument.StartedEvent != null)
        argument.StartedEvent.Set();
      try
      {
        SerializeInSeparateThread(argument);
      }
      catch (Exception ex)
      {
        ExceptionManager.ExceptionManager.Publish(this.Who, ex);
        if (argument.OnError != null)
          argument.OnError(ex);
      }
      finally
      {
        if (argument.CompletedEvent != null)
          argument.CompletedEvent.Set();
      }
    }
  }
}
