/*
 * Plot is a WinForms user control that shows DataItems as series on a Chart and keeps the chart
 * area's axes, labels, grid, titles and tooltip in step with them. Most work starts from the
 * observable DataItems collection: each change runs through OnDataItemsCollectionChanged, which
 * updates item bookkeeping, recomputes HasAnyData, reapplies scale and offset through
 * SwitchPlotControler and OnDataItemPropertyMappedToViewChanged, and then calls Zoom to fit the X
 * axis. Axis limits are stored both in private fields and on the chart axes; the property setters
 * write both, but several helpers write the chart axes directly and leave the fields unchanged.
 * Import checks memory first and then queues deserialization on the application dispatcher, while
 * Serialize prunes deleted items and raises SerializationCompleted.
 */
namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.IO;
    using System.IO.Abstractions;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using DRAVEVIO.DriveStartup.Controls.Api.Common;
    using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
    using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
    using DRAVEVIO.DriveStartup.Controls.Properties;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using global::Core.Lib.Extensions;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Represents a control used to display and manipulate a charts.
    /// </summary>
    public partial class Plot : UserControl, ITooltipControl, IPlotView, IComponentTextInitialization
    {
        /// <summary>
        /// Divisor for the elapsed ticks since Stamp when the no-data branch of
        /// OnDataItemPropertyMappedToViewChanged derives XMaximum.
        /// </summary>
        private const double XAxisMaximumSecondsLimit = 14400000;
        /// <summary>
        /// Passed to IsMemoryAvailable in IsMemoryNotOverloarded before the cache size is checked.
        /// </summary>
        private const int PlattformBitSize = 32;
        /// <summary>
        /// Cache size limit in megabytes; IsMemoryNotOverloarded returns OK only while the
        /// converted cache length is at or below this value.
        /// </summary>
        private const int MaxUsageMemoryAmount = 1000;
        /// <summary>
        /// Padding added to both ends of the X range in UpdateAxisRangeOld, so data from 2.0 to 9.0
        /// is shown from 1.9 to 9.1.
        /// </summary>
        private const float BorderSize = 0.1f;

        /// <summary>
        /// Cached copies of the axis limits. The setters compare the new value with these fields
        /// rather than with the chart axis, so once a helper writes the chart axis directly,
        /// setting the same cached value again does nothing.
        /// </summary>
        private double xMinimum = 0;
        private double xMaximum = 30;
        private double yMinimum = 0;
        private double yMaximum = 100;
        private double resetYMinimum = 0;
        /// <summary>
        /// Upper cap for the Y view size that ItemViewChanged applies after a zoom reset; setting
        /// it does not touch the chart.
        /// </summary>
        private double resetYMaximum = 100;
        private string xUnit;
        private string yUnit1;
        private string yUnit2;
        private bool hasAnyData;
        private int xAxisLength = 30; // Default value of the length of the X axis. In seconds
        private bool isTooltipEnabled;
        private DateTime stamp;
        private PointF mouseDownPosition;
        private bool useDiagnosticPlot;
        /// <summary>
        /// secondAxisY may be null and each use of it is checked first; firstAxisY is read without
        /// a check in OnDataItemPropertyMappedToViewChanged and UpdateAxisRangeOld, so it must be
        /// assigned before data items change.
        /// </summary>
        private ValueAxis firstAxisY;
        private ValueAxis secondAxisY;
        private ValueAxis thirdAxisY;
        private ValueAxis firstAxisX;

        /// <summary>
        /// Initializes a new instance of the <see cref="Plot"/> class.
        /// </summary>
        public Plot()
        {
            // The designer setup runs first because every following line reads Chart or ChartArea
            // members that it is expected to create.
            this.InitializeComponent();
            this.InitializeToolTipFromChart();
            // The cursor snaps in half-second steps when a motor coaching license is present and
            // in whole seconds otherwise.
            this.ChartArea.CursorX.Interval = ApplicationUtils.IsAnyMotorCoachingLicense ? 0.5 : 1.0;
            // Seeds the cached Y limits from the designer's axis values. DataItems is still empty
            // here, so the PlotLimits cap in the YMaximum setter cannot apply.
            this.YMinimum = this.ChartArea.AxisY.Minimum;
            this.YMaximum = this.ChartArea.AxisY.Maximum;
            this.useDiagnosticPlot = false;
            // Only stores the flag; nothing is displayed until ShowTooltip is called.
            this.EnableTooltip(true);
            // Subscribed last, so later adds, replaces and resets are processed by
            // OnDataItemsCollectionChanged.
            this.DataItems.CollectionChanged += this.DataItemsCollectionChanged;
        }

        /// <summary>
        /// Occurs once a deserialization has finished.
        /// </summary>
        public event DeserializationCompletedEventHandler DeserializationCompleted;

        /// <summary>
        /// Raised when a serialization has completed.
        /// </summary>
        public event EventHandler<SerializationCompletedEventArgs> SerializationCompleted;

        /// <summary>
        /// Gets or sets the X value minimum for the plot.
        /// </summary>
        public double XMinimum
        {
            get => this.xMinimum;
            set
            {
                // Writes to the axis only when the value differs from the cached field, not from
                // the axis's current minimum.
                if (value != this.xMinimum)
                {
                    this.xMinimum = value;
                    this.ChartArea.AxisX.Minimum = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the X value maximum for the plot.
        /// </summary>
        public double XMaximum
        {
            get => this.xMaximum;
            set
            {
                if (value != this.xMaximum)
                {
                    this.xMaximum = value;
                    this.ChartArea.AxisX.Maximum = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y value minimum for the plot.
        /// </summary>
        public double YMinimum
        {
            get => this.yMinimum;
            set
            {
                if (value != this.yMinimum)
                {
                    this.yMinimum = value;
                    this.ChartArea.AxisY.Minimum = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y value maximum for the plot.
        /// </summary>
        public double YMaximum
        {
            get => this.yMaximum;
            set
            {
                if (value != this.yMaximum)
                {
                    // When any item with PropertyInfo has PlotLimits set, the value is capped at
                    // the largest PropertyInfo.Max over all data items, not just the flagged ones.
                    // With maxima of 50 and 80, a request for 120 becomes 80.
                    if (DataItems.Any(i => i.PropertyInfo != null && i.PropertyInfo.PlotLimits))
                    {
                        if (value > DataItems.Max(i => i.PropertyInfo.Max))
                        {
                            value = DataItems.Max(i => i.PropertyInfo.Max);
                        }
                    }
                    this.yMaximum = value;
                    this.ChartArea.AxisY.Maximum = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y value maximum.
        /// </summary>
        public double ResetYMaximum
        {
            get => this.resetYMaximum;
            set
            {
                // Stored only; ItemViewChanged reads it when the view was reset.
                if (value != this.resetYMaximum)
                {
                    this.resetYMaximum = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the X axis measurement unit.
        /// </summary>
        public string XAxisUnit
        {
            get => this.xUnit;
            set
            {
                if (value != this.xUnit)
                {
                    this.xUnit = value;
                    // The stored unit is not shown; the axis title is always the device resource
                    // text for NameConstants.TimeSeconds.
                    this.ChartArea.AxisX.Title = DeviceResourcesProvider.Instance.GetDeviceParameterValue(NameConstants.TimeSeconds);
                }
            }
        }

        /// <summary>
        /// Gets or sets the first Y axis measurement unit.
        /// </summary>
        public string YAxisUnit1
        {
            get => this.yUnit1;
            set
            {
                if (value != this.yUnit1)
                {
                    this.yUnit1 = value;
                    this.ChartArea.AxisY.Title = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the second Y axis measurement unit.
        /// </summary>
        public string YAxisUnit2
        {
            get => this.yUnit2;
            set
            {
                if (value != this.yUnit2)
                {
                    this.yUnit2 = value;
                    this.ChartArea.AxisY2.Title = value;
                }
            }
        }

        /// <summary>
        /// Gets Data items.
        /// </summary>
        /// <value>
        /// Data items.
        /// </value>
        public ObservableCollection<DataItem> DataItems { get; } = new ObservableCollection<DataItem>();

        /// <summary>
        /// Gets or sets a value indicating whether this instance has any data that are connected with the view.
        /// </summary>
        /// <value><c>true</c> if this instance has any data to show; otherwise, <c>false</c>.</value>
        public bool HasAnyData
        {
            get => this.hasAnyData;
            set
            {
                // Acts only on transitions, so assigning the current value again adds no series
                // and changes no subscription.
                if (this.hasAnyData != value)
                {
                    this.hasAnyData = value;
                    if (this.hasAnyData)
                    {
                        // Going to true creates empty series on the chart and starts listening for
                        // device changes, which refill the legend combo box.
                        PlotExtensions.CreateEmptySeriesForChart(this.Chart);
                        DeviceResourcesProvider.Instance.OnDeviceChanged += this.DeviceChangedEventHandler;
                    }
                    else
                    {
                        // Going to false removes every series and restores the default legend. The
                        // device-change subscription is dropped only when no device is connected
                        // to services.
                        this.Chart.Series.Clear();
                        this.Chart.DefaultLegend();
                        if (!DeviceManager.Instance.IsAnyConnectedToServices)
                        {
                            DeviceResourcesProvider.Instance.OnDeviceChanged -= this.DeviceChangedEventHandler;
                        }
                    }
                    // The cursor area is usable only while there is data to point at.
                    this.cursorArea.CursorEnabled = this.HasAnyData;
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the X axis in seconds.
        /// </summary>
        public int XAxisLength
        {
            get => this.xAxisLength;
            set
            {
                // Always stored, with no equality check, so assigning the same length still
                // refreshes the label format below.
                this.xAxisLength = value;
                // Compares with the chart axis maximum. Shrinking, for example from 60 to 30,
                // resets the zoom and clears every item's series, because samples beyond the new
                // end would fall outside the axis. Growing keeps the data and scrolls back to 0.
                // An equal maximum leaves the axis unchanged.
                if (this.ChartArea.AxisX.Maximum > value)
                {
                    this.ChartArea.AxisX.ScaleView.ZoomReset();
                    this.DataItems.ForEach(i => i.ClearSeries());
                    this.ChartArea.AxisX.Maximum = value;
                    this.XMaximum = value;
                    this.XMinimum = 0;
                }
                else if (this.ChartArea.AxisX.Maximum < value)
                {
                    this.ChartArea.AxisX.ScaleView.ZoomReset();
                    this.ChartArea.AxisX.Maximum = value;
                    this.XMaximum = value;
                    this.XMinimum = 0;
                    this.ChartArea.AxisX.ScaleView.Position = 0;
                }

                // The label format changes only when a motor device is available: lengths 15, 30,
                // 60 and 300 show whole numbers, and any other length shows one decimal place.
                if ((from device in DeviceResourcesProvider.Instance.AvailableDevices
                    where device.DeviceType == DeviceType.Motor
                    select device).Any())
                {
                    switch (value)
                    {
                        case 15:
                        case 30:
                        case 60:
                        case 300:
                            {
                                this.ChartArea.AxisX.LabelStyle.Format = "#";

                                break;
                            }

                        default:
                            {
                                this.ChartArea.AxisX.LabelStyle.Format = "#.#";

                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Set the points coordinates as plot values.
        /// </summary>
        /// <param name="value">The factor of movement.</param>
        public void SetXAxisMinimumScrollbarValue(double value)
        {
            // NaN is ignored by ApplyCursorMove, so an unset scrollbar value leaves the view
            // unchanged.
            this.ApplyCursorMove(value);
        }

        /// <summary>
        /// Appends the axis to the chart.
        /// </summary>
        /// <remarks>Clears first manually created axis.</remarks>
        public void AppendSecondYAxis()
        {
            // No axis is created here; the stored unit titles are reapplied to AxisY and AxisY2
            // and the legend is reset.
            if (this.ChartArea.AxisY2 != null)
            {
                this.ChartArea.AxisY.Title = this.YAxisUnit1;
                this.ChartArea.AxisY2.Title = this.YAxisUnit2;
                this.Chart.DefaultLegend();
            }
        }

        /// <summary>
        /// Appends the third axis to the chart.
        /// </summary>
        /// <remarks>Clears first and second manually created axis.</remarks>
        public void AppendThirdYAxis()
        {
            // Applies the same titles and legend reset as AppendSecondYAxis and touches only AxisY
            // and AxisY2.
            if (this.ChartArea.AxisY2 != null)
            {
                this.ChartArea.AxisY.Title = this.YAxisUnit1;
                this.ChartArea.AxisY2.Title = this.YAxisUnit2;
                this.Chart.DefaultLegend();
            }
        }

        /// <summary>
        /// Show/Hide tooltip with informations about chart data.
        /// </summary>
        /// <param name="en">The mode.</param>
        public void EnableTooltip(bool en)
        {
            // The assignment inside the condition stores the new mode first; the tooltip form is
            // deactivated only when the mode is off.
            if (!(this.isTooltipEnabled = en))
            {
                this.DeactivateForm();
            }
        }

        /// <summary>
        /// Prepare window and execute print.
        /// </summary>
        public void OpenPrintPreview()
        {
            using (var printer = new PlotPrinter())
            {
                // For the 30-second length the printout uses zero-decimal labels. Afterwards
                // SetXAxisDefaultLabelStyleFormat restores the format, but it does so only when a
                // motor device is available.
                if (this.xAxisLength == 30)
                {
                    this.ChartArea.AxisX.LabelStyle.Format = "F0";
                }

                printer.Chart = this.Chart;

                // Printing happens only when the setup dialog returns OK; the label format is
                // restored in either case.
                if (printer.Setup() == DialogResult.OK)
                {
                    printer.Print();
                }

                this.SetXAxisDefaultLabelStyleFormat();
            }
        }

        /// <summary>
        /// Exports plot configuration.
        /// </summary>
        public void ExportView()
        {
            this.ToPlotConfiguration().Export();
        }

        /// <summary>
        /// Imports plot configuration.
        /// </summary>
        public void ImportView()
        {
            var plotConfiguration = PlotConfiguration.Import();

            // A null result from Import leaves the plot untouched. Otherwise IsImporting stays
            // true while the configuration is applied, and the configuration is disposed before
            // the flag is cleared.
            if (plotConfiguration != null)
            {
                this.IsImporting = true;
                this.ApplyPlotConfiguration(plotConfiguration);
                plotConfiguration.Dispose();
                this.IsImporting = false;
            }
        }

        /// <summary>
        /// Sets the zoom to maximum that will satisfy the diagnostic plot feature.
        /// Zoom is requested in three cases:
        /// 1. Adding new data item
        /// 2. Time change for digital signal /raw data
        /// 3. Focus changed
        /// </summary>
        /// <param name="isGapStoped">is gap stoped logging.</param>
        public void Zoom(bool isGapStoped)
        {
            // Longest gap, in whole seconds, since a qualifying item's device left the network; it
            // stays 0 when no item qualifies.
            var periodOfTimeDataWasNotReceived = 0;
            var lastItemIsFromDevice = false;

            // The gap alignment runs only when the caller reports that gap logging stopped;
            // collection changes pass false and skip it.
            if (isGapStoped)
            {
               foreach (var dataItem in DataItems)
               {
                   var gapDuration = DateTime.Now - dataItem.LeftDevice.RemovedFromNetworkTimestamp;

                   // Only items whose left device is permanently removed and whose device is not
                   // deployed take part.
                   if (!dataItem.LeftDevice.IsPermanentlyRemoved ||
                       dataItem.PropertyViewModel.Device.DeploymentStatus == DriveDeploymentStatus.Deployed)
                   {
                       continue;
                   }

                   // A MinValue timestamp means no removal time was recorded, and it would produce
                   // a gap of many years.
                   if (dataItem.LeftDevice.RemovedFromNetworkTimestamp == DateTime.MinValue)
                   {
                       continue;
                   }

                   // Keeps the longest gap so far. A gap equal to the current longest still
                   // replaces it, so the flag below follows the last item among equals.
                   if ((int)gapDuration.TotalSeconds < periodOfTimeDataWasNotReceived)
                   {
                       continue;
                   }

                   periodOfTimeDataWasNotReceived = (int)gapDuration.TotalSeconds;
                   var data = dataItem.YData.ToList();
                   var timeData = dataItem.XData.ToList();
                   // Compares the X value at position YCount-2 with the first Y value. With no Y
                   // data, Take(-1) yields nothing, both defaults are 0, and the result is false.
                   lastItemIsFromDevice = timeData.Take(data.Count - 1).LastOrDefault() > data.FirstOrDefault();
               }

               // Without a positive gap, or when the flag is false, Zoom returns here and skips
               // the time-scale and axis steps below.
               if (periodOfTimeDataWasNotReceived <= 0 || !lastItemIsFromDevice)
               {
                   return;
               }

               // The grid offset is the axis length minus the elapsed seconds since Stamp and the
               // gap; for a length of 30, 12 elapsed seconds and a 5-second gap, the jump is 13.
               var timeJump = this.XAxisLength - (MathEx.MilisecondsToSeconds(this.Stamp.GetDifferenceInMilliseconds()) + periodOfTimeDataWasNotReceived);
               this.ModifyXIntervalToMatchingDeviceTime(timeJump);
            }

            // The device time scale is used only when at least one item is still present and every
            // item's device is deployed; an empty collection fails Any and goes to the else
            // branch.
            if (DataItems.Any(i => !i.PropertyViewModel.IsPermanentlyRemoved) &&
                 DataItems.All(i => i.PropertyViewModel.Device.DeploymentStatus == DriveDeploymentStatus.Deployed))
            {
                this.ResetTimeScale();
            }
            else
            {
                this.DrawTimeWhenDataItemWasAddedOrChanged();
            }

            // Runs whenever the early return above is not taken, so the X range always ends up
            // refit to the data.
            this.AdjustAxises();
        }

        /// <summary>
        /// Recalculates the axis used by chart for data visualisation to fit the X range.
        /// </summary>
        /// <param name="dataMin">The minimum value.</param>
        /// <param name="dataMax">The maximum value.</param>
        public virtual void AdjustXAxisToFixedSize(double dataMin, double dataMax)
        {
            // dataMax is not used; the window always spans xAxisLength seconds from dataMin, so 12
            // with a length of 30 gives 12 to 42.
            var min = dataMin;
            var max = min + this.xAxisLength;
            this.ChartArea.AxisX.SetScalePosition(ref min, ref max);
        }

        /// <summary>
        /// Sets x axis zoom according to the selected axis value format.
        /// </summary>
        public void SetXAxisDefaultLabelStyleFormat()
        {
            // Uses the same length-to-format rule as the XAxisLength setter, and also leaves the
            // format unchanged when no motor device is available.
            if ((from device in DeviceResourcesProvider.Instance.AvailableDevices
                 where device.DeviceType == DeviceType.Motor
                 select device).Any())
            {
                switch (this.xAxisLength)
                {
                    case 15:
                    case 30:
                    case 60:
                    case 300:
                        {
                            this.ChartArea.AxisX.LabelStyle.Format = "#";

                            break;
                        }

                    default:
                        {
                            this.ChartArea.AxisX.LabelStyle.Format = "#.#";

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if managed resources should be disposed; otherwise, <see langword="false"/>.</param>
        protected override void Dispose(bool disposing)
        {
            // Runs for both disposing values, so the singleton provider no longer holds this
            // control through the handler.
            DeviceResourcesProvider.Instance.OnDeviceChanged -= this.DeviceChangedEventHandler;

            try
            {
                // A failure while disposing the cursor area is logged so that base.Dispose still
                // runs.
                this.cursorArea?.Dispose();
            }
            catch (Exception exception)
            {
                this.LoggerManager.LogError(exception);
            }

            base.Dispose(disposing);
        }

        private bool CheckIfHasAnyData()
        {
            // An item counts as data only when its X and Y sequences each hold more than one
            // value. A null item or null XData makes the lifted comparison false instead of
            // throwing. Setting the property has side effects on the series and subscriptions.
            this.HasAnyData = (from data in DataItems
                               where data?.XData?.Count > 1
                               where data.YData != null
                               where data.YData.Count() > 1
                               select data).Any();

            // Removal logging starts whenever no item is flagged as removed from the network,
            // including when the collection is empty.
            if (!DataItems.Any(e => e.IsRemovedFromNetwork))
            {
                StartLogginOfRemoval();
            }

            return this.HasAnyData;
        }

        /// <summary>
        /// Chart events handlers.
        /// </summary>
        private void ChartEventsHandlers()
        {
            this.RegisterCursorForChartMouseEvents();
            this.Chart.MouseDoubleClick += (sender, e) => this.OnChartMouseDoubleClick(e);
            this.Chart.SizeChanged += this.ChartSizeChanged;
            // Limits the X interval to 0.02 and offsets the X cursor by the cursor area's minimal
            // graphical interval at 0.
            this.ChartArea.AxisX.SetMinIntervalValue(0.02);
            this.ChartArea.CursorX.IntervalOffset = this.cursorArea.GetMinimalGraphicalInterval(0);
        }

        /// <summary>
        /// Gets the x axis length.
        /// </summary>
        /// <returns>Plot x axis length.</returns>
        private double GetLengthOfXAxis() => MathEx.MilisecondsToSeconds(this.Stamp.GetDifferenceInMilliseconds());

        /// <summary>
        /// Update control position.
        /// </summary>
        private void UpdatePlotControlerLocation()
        {
            // Looks only among the chart's direct child controls for the slider panel and pins it
            // to fixed pixel bounds.
            var panel = this.Chart.Controls?.Find("ChartSliderPanel", false);
            if (panel != null && panel.Length > 0)
            {
                panel[0].Bounds = new Rectangle(43, 4, 824, 20);
            }
        }

        private void SwitchPlotControler()
        {
            // A PropertyControl sender is cleared before the items are processed, and the flag
            // records that this happened.
            var referenceInsideCollectionChange = false;
            if (this.sender != null)
            {
                if (this.sender is PropertyControl)
                {
                    referenceInsideCollectionChange = true;
                    this.sender = null;
                }
            }

            this.DataItems.ForEachReverse(item =>
            {
                // Items with offset 0 and scale 1 need no rework and are left in place.
                if (item.Offset == 0 && item.Scale == 1)
                {
                    return;
                }

                // The item applies its scale and offset. If either is still non-identity, the item
                // is removed and inserted back at the same index, so an item at index 2 stays at 2
                // but its series are rebuilt by whatever listens to the collection.
                item.ApplyScaleAndOffset();
                if (item.Offset != 0 || item.Scale != 1)
                {
                    // This control's own handler is detached during the remove and insert;
                    // otherwise each step would rerun OnDataItemsCollectionChanged and this method
                    // again.
                    this.DataItems.CollectionChanged -= this.DataItemsCollectionChanged;
                    var index = this.DataItems.IndexOf(item);
                    this.DataItems.Remove(item);
                    this.DataItems.Insert(index, item);
                    this.DataItems.CollectionChanged += this.DataItemsCollectionChanged;
                }
            });

            // Refreshes the axes once after every item has been handled.
            this.OnDataItemPropertyMappedToViewChanged();
            if (referenceInsideCollectionChange)
            {
                this.sender = null;
            }
        }

        /// <summary>
        /// Occurs when data item property mapped to view changed.
        /// </summary>
        private void OnDataItemPropertyMappedToViewChanged()
        {
            // With no plottable data, both Y axes are hidden and reset to the control's Minimum
            // and Maximum. XMaximum is set from the elapsed ticks: 10 seconds is 100,000,000
            // ticks, divided by 14,400,000 and plus 2 gives about 8.94.
            if (!this.CheckIfHasAnyData())
            {
                this.firstAxisY.Enabled = AxisEnabled.False;
                this.firstAxisY.Minimum = this.Minimum;
                this.firstAxisY.Maximum = this.Maximum;
                if (this.secondAxisY != null)
                {
                    this.secondAxisY.Enabled = AxisEnabled.False;
                    this.secondAxisY.Minimum = this.Minimum;
                    this.secondAxisY.Maximum = this.Maximum;
                }

                this.isReseted = false;
                this.XMaximum = (DateTime.Now.Subtract(this.Stamp).Ticks / XAxisMaximumSecondsLimit) + 2;
                this.ChartArea.RecalculateAxesScale();
                return;
            }

            // Keeps the chart's primary Y axis so that its major grid can be turned off after the
            // custom axes are styled.
            var data = this.ChartArea.AxisY;
            if (this.secondAxisY != null)
            {
                // The second axis is drawn in royal blue and the first in deep pink with red
                // ticks, each without a major grid and with automatic intervals.
                this.secondAxisY.Enabled = AxisEnabled.True;
                this.secondAxisY.Interval = 0;
                this.secondAxisY.LabelStyle = new LabelStyle { ForeColor = Color.RoyalBlue };
                this.secondAxisY.MajorGrid = new Grid { Enabled = false };
                this.secondAxisY.MajorTickMark = new TickMark { Enabled = true, LineColor = Color.RoyalBlue };
            }

            if (this.firstAxisY != null)
            {
                this.firstAxisY.Enabled = AxisEnabled.True;
                this.firstAxisY.Interval = 0;
                this.firstAxisY.LabelStyle = new LabelStyle { ForeColor = Color.DeepPink };
                this.firstAxisY.MajorGrid = new Grid { Enabled = false };
                this.firstAxisY.MajorTickMark = new TickMark { Enabled = true, LineColor = Color.Red };
            }

            this.firstAxisY.IntervalAutoMode = IntervalAutoMode.FixedCount;
            // Detaches and reattaches ItemViewChanged on the first axis once per data item, so Y
            // view changes are checked against the cached limits.
            this.DataItems.ForEach(i => this.firstAxisY.ViewChanged -= this.ItemViewChanged);
            this.DataItems.ForEach(i => this.firstAxisY.ViewChanged += this.ItemViewChanged);
            // Items that use scale and offset draw their first series against the secondary Y
            // axis.
            this.DataItems.Where(i => i.DataItemUsesScaleAndOffset).ForEach(i => i.Series[0].YAxisType = AxisType.Secondary);
            if (this.secondAxisY != null)
            {
                this.secondAxisY.IntervalAutoMode = IntervalAutoMode.FixedCount;
                this.DataItems.ForEach(i => this.secondAxisY.ViewChanged -= this.ItemViewChanged);
                this.DataItems.ForEach(i => this.secondAxisY.ViewChanged += this.ItemViewChanged);
            }

            data.MajorGrid.Enabled = false;

            this.ChartArea.AxisX.MajorGrid.LineDashStyle = ChartDashStyle.NotSet;

            // Fits the X range before the Y views are set below.
            this.UpdateAxisRange();

            // Needs to be from the same axis!!!.
            var raw = this.firstAxisY.ScaleView.ViewMinimum;
            // Every series of every item is set to four Y values per point.
            this.DataItems.ForEach(i => i.Series.ForEach(j => j.YValuesPerPoint = 4));
            // Sets the Y view size to YMaximum and then scrolls back to the earlier view minimum,
            // so the visible start does not jump.
            this.firstAxisY.ScaleView.Size = this.YMaximum;
            this.firstAxisY.ScaleView.Scroll(raw);
            if (this.secondAxisY != null)
            {
                var raw2 = this.secondAxisY.ScaleView.ViewMinimum;
                this.secondAxisY.ScaleView.Size = this.YMaximum;
                this.secondAxisY.ScaleView.Scroll(raw2);
            }

            // Clears the reset flag, recalculates the scales with the new settings and repositions
            // the axis titles for the new layout.
            this.isReseted = false;
            this.ChartArea.RecalculateAxesScale();
            this.SetPositionOfLabels();
        }

        private void UpdateAxisRange()
        {
            // Truncates to two decimals toward zero: 12.3456 gives 12.34 and -1.239 gives -1.23.
            // NaN passes through unchanged and is checked next.
            var dataMin = Math.Truncate(this.CalculateXMin() * 100) / 100;
            var dataMax = Math.Truncate(this.CalculateXMax() * 100) / 100;

            if (!double.IsNaN(dataMin) && !double.IsNaN(dataMax))
            {
                this.AdjustXAxisToFixedSize(dataMin, dataMax);
            }

            // Runs even when either bound is NaN; UpdateAxisRangeOld substitutes its own values
            // for a NaN minimum.
            this.UpdateAxisRangeOld(dataMin, dataMax);
        }

        /// <summary>
        /// Adjust the axises of the chart.
        /// </summary>
        private void AdjustAxises()
        {
            // Uses the untruncated bounds and restarts the axis only when both are numbers.
            var dataMin = this.CalculateXMin();
            var dataMax = this.CalculateXMax();

            if (!double.IsNaN(dataMin) && !double.IsNaN(dataMax))
            {
                this.RestartXAxisFromPosition(dataMin, dataMax);
            }
        }

        #region upper

        /// <summary>
        /// Occurs when chart is double clicked.
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnChartMouseDoubleClick(MouseEventArgs e)
        {
            if (this.ImportPlotMenuItem.Enabled)
            {
                this.OnHideMenu(this, e);
            }
            else
            {
                this.ImportPlotMenuItem.PerformClick();
            }
        }

        #endregion upper

        #region third

        /// <summary>
        /// Occurs when chart size changed.
        /// </summary>
        private void ChartSizeChanged(object sender, EventArgs e) => this.SetPositionOfLabels();

        private void ApplyCursorMove(double value)
        {
            if (!double.IsNaN(value))
            {
                // The right edge of the current view is the scroll target's base: position 10 and
                // size 30 give 40, so a value of 0.5 scrolls to 20. The position is then
                // overwritten with the value converted from 0.8 times the pixel of value plus half
                // a pixel.
                var max = this.ChartArea.AxisX.ScaleView.Position + this.ChartArea.AxisX.ScaleView.Size;
                this.ChartArea.AxisX.ScaleView.Scroll(value * max);
                var z = this.ChartArea.AxisX.PixelPositionToValue(
                (this.Chart.ChartAreas[0].AxisX.ValueToPixelPosition(value) + 0.5) * 0.8);
                this.ChartArea.AxisX.ScaleView.Position = z;
            }
        }

        /// <summary>
        /// Resets the time scale.
        /// </summary>
        private void ResetTimeScale()
        {
            // Whole-number labels with major grid lines every 5 seconds and no minor grid.
            this.Chart.ChartAreas[0].AxisX.LabelStyle.Format = "###";
            var intervalTime = 5;
            this.ChartArea.AxisX.MinorGrid.Enabled = false;
            this.ChartArea.AxisX.MajorGrid.Interval = intervalTime;
            this.ChartArea.AxisX.MajorGrid.IntervalOffset = 0;

            // With a motor device, the grid is shifted to match the device clock: a length of 30
            // and 12.7 elapsed seconds give a jump of 30 minus 12, which is 18.
            if ((from device in DeviceResourcesProvider.Instance.AvailableDevices
                where device.DeviceType == DeviceType.Motor
                select device).Any())
            {
                this.Chart.ChartAreas[0].AxisX.LabelStyle.Format = "#";

                var lengthOfXAxis = this.GetLengthOfXAxis();
                var timeJump = this.XAxisLength - (int)lengthOfXAxis;
                this.ModifyXIntervalToMatchingDeviceTime(timeJump);
            }
        }

        /// <summary>
        /// Sets the x axis values.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        private void SetFixedSizeAxisXValues(double min, double max)
        {
            // The view is always one axis length wide. When the data ends after that length, the
            // range runs from the data minimum (raised to at least 1, and 1 for NaN) to the data
            // maximum. Otherwise it is 1 to XAxisLength, so min 0.4 and max 45 with a length of 30
            // give 1 to 45.
            this.ChartArea.AxisX.ScaleView.Size = this.XAxisLength;
            if (max > this.XAxisLength)
            {
                if (min < 1 || double.IsNaN(min))
                {
                    min = 1;
                }

                this.SetNamedAxisMinValue(AxisName.X, min);
                this.SetNamedAxisMaxValue(AxisName.X, max);
            }
            else
            {
                this.SetNamedAxisMinValue(AxisName.X, 1);
                this.SetNamedAxisMaxValue(AxisName.X, this.XAxisLength);
            }

            // Scrolls to the anchor stored by DrawTimeWhenDataItemWasAddedOrChanged.
            this.ChartArea.AxisX.ScaleView.Position = this.xAnchor;
        }

        /// <summary>
        /// Sets the view of axis.
        /// </summary>
        /// <param name="e">ViewEventArgs.</param>
        private void ItemViewChanged(object sender, ViewEventArgs e)
        {
            // Only the primary Y axis is limited; Y2 events keep their values. A view starting
            // below YMinimum is moved up to it.
            if (e.Axis.AxisName == AxisName.Y && e.NewPosition < this.YMinimum)
            {
                e.NewPosition = this.YMinimum;
            }
            else if (e.Axis.AxisName == AxisName.Y && e.NewSize < this.YMaximum)
            {
                if (this.isReseted)
                {
                    if (this.YMaximum > this.ResetYMaximum)
                    {
                        e.NewSize = this.ResetYMaximum;
                    }
                    else
                    {
                        e.NewSize = this.YMaximum;
                    }
                }
                else
                {
                    e.NewSize = this.YMaximum;
                }
            }

            // Recomputed on every view event, including X axis events and those that were not
            // adjusted above.
            this.isReseted = PlotExtensions.CalculateActualZoom(e);
        }

        /// <summary>
        /// Initializes the tooltip of the chart.
        /// </summary>
        private void InitializeToolTipFromChart()
        {
            // Any open tooltip form is deactivated before a new PlotTooltip replaces the
            // reference.
            this.DeactivateForm();
            this.plotTooltip = new PlotTooltip();
        }

        /// <summary>
        /// Show the tooltip.
        /// </summary>
        /// <param name="activate">The activate.</param>
        /// <param name="point">The point.</param>
        private void ShowTooltip(bool activate, Point point)
        {
            if (activate)
            {
                // Shifts the tooltip 20 pixels right and down from the pointer. When activate is
                // false, nothing is shown and nothing is hidden.
                point.X += 20;
                point.Y += 20;

                this.plotTooltip.ActivateForm();
                this.plotTooltip.Display(point, 0.001, this.ChartArea.AxisX.ScaleView.ViewMaximum);
            }
        }

        private void ResetRecvResponseTimestamps()
        {
            foreach (var data in this.DataItems)
            {
                // Each data item's timestamps are reset through the data service.
                this.dataService.ResetAllTimestamps(data);
            }
        }

        /// <summary>
        /// Sets the timescale to device internal time of every motor
        /// if the XAxisLength setting is 30, the scroll will be deactivated.
        /// if the XAxisLength setting is 15-60, the time-interval can be scrolled,
        /// but the pointers are going to match with the mapped times.
        /// </summary>
        private void DrawTimeWhenDataItemWasAddedOrChanged()
        {
            // The int casts truncate, so 12.9 to 40.2 becomes a window starting at 12, and the
            // start is kept as the anchor for SetFixedSizeAxisXValues.
            var min = (int)this.CalculateXMin();
            var max = (int)this.CalculateXMax();

            this.AdjustXAxisToFixedSize(min, max);
            this.xAnchor = min;
        }

        /// <summary>
        /// Calculates the dynamic interval between pointers in time scale based on the XAxisLength setting.
        /// </summary>
        /// <param name="timeJump">Time that is needed to jump, to match with the device clock time.</param>
        private void ModifyXIntervalToMatchingDeviceTime(double timeJump)
        {
            // Lengths up to 15 use major lines every 2 seconds with an offset of timeJump % 20.
            // Longer lengths use major lines every 10 seconds plus minor lines every second. For a
            // jump of 13, the minor offset is 3 and the major offset is 13 % 100, which is 13. A
            // negative jump keeps its sign, so -7 % 10 is -7.
            var interval = 2;
            if (this.XAxisLength > 15)
            {
                interval = 10;
                this.ChartArea.AxisX.MinorGrid.Enabled = true;
                this.ChartArea.AxisX.MinorGrid.LineColor = SystemColors.ActiveBorder;
                this.ChartArea.AxisX.MinorGrid.IntervalOffset = timeJump % 10;
                this.ChartArea.AxisX.MinorGrid.Interval = 1;
            }

            this.ChartArea.AxisX.MajorGrid.Interval = interval;

            this.ChartArea.AxisX.MajorGrid.IntervalOffset = timeJump % (interval * 10);
        }
        #endregion third
        #region fourth

        /// <summary>
        /// Restore the axis to the minimum value.
        /// </summary>
        /// <param name="dataMin">The minimum value.</param>
        /// <param name="dataMax">The maximum value.</param>
        private void RestartXAxisFromPosition(double dataMin, double dataMax)
        {
            // The setters skip values equal to the cached fields, so the chart axes are also
            // written directly; this keeps them in line even when a helper changed them behind the
            // fields.
            this.XMinimum = dataMin;
            this.XMaximum = dataMax;
            this.ChartArea.AxisX.Minimum = dataMin;
            this.ChartArea.AxisX.Maximum = dataMax;
            // Clears any zoom and scrolls to the start of the new range.
            this.ChartArea.AxisX.ScaleView.ZoomReset();
            this.ChartArea.AxisX.ScaleView.Position = 0;
        }

        /// <summary>
        /// Sets the namded axis maximum value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        private void SetNamedAxisMaxValue(AxisName name, double value)
        {
            // Names other than X, Y, X2 and Y2 fall to the default branch and change nothing.
            switch (name)
            {
                case AxisName.Y:
                    this.ChartArea.AxisY.Maximum = value;
                    return;
                case AxisName.X:
                    this.ChartArea.AxisX.Maximum = value;
                    return;
                case AxisName.X2:
                    this.ChartArea.AxisX2.Maximum = value;
                    return;
                case AxisName.Y2:
                    this.ChartArea.AxisY2.Maximum = value;
                    return;

                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the namded axis minimum value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        private void SetNamedAxisMinValue(AxisName name, double value)
        {
            // Unhandled axis names are ignored here as well.
            switch (name)
            {
                case AxisName.Y:
                    this.ChartArea.AxisY.Minimum = value;
                    return;
                case AxisName.X:
                    this.ChartArea.AxisX.Minimum = value;
                    return;
                case AxisName.X2:
                    this.ChartArea.AxisX2.Minimum = value;
                    return;
                case AxisName.Y2:
                    this.ChartArea.AxisY2.Minimum = value;
                    return;

                default:
                    break;
            }
        }

        /// <summary>
        /// When new data item has been added into collection.
        /// </summary>
        /// <param name="item">Added item.</param>
        private void OnDataItemAdded(DataItem item)
        {
            // The index is taken at the moment of the add event; items that were already in the
            // collection keep their stored indexes.
            item.Index = this.DataItems.IndexOf(item);
            item.Owner = this;
        }

        /// <summary>
        /// Positions the labels.
        /// </summary>
        private void SetPositionOfLabels()
        {
            // Values are empirically approximated.
            var left = this.ChartArea.AxisY.LabelStyle.Font.GetHeight() * -0.67f;

            // Rotated X labels move the titles 40 units higher than horizontal labels: 35 above
            // the font-based offset instead of 5 below it.
            var top = this.ChartArea.AxisX.TextOrientation == TextOrientation.Rotated90 ?
                (this.ChartArea.AxisY.LabelStyle.Font.Size * -1.4f) - 35.0f :
                (this.ChartArea.AxisY.LabelStyle.Font.Size * -1.4f) + 5.0f;
            // The second title is placed at the left only when it exists. If AxisY2 is present, it
            // is moved next to the first title below, which then requires at least two titles.
            if (this.Chart.Titles.Count > 1)
            {
                this.Chart.Titles[1].Position = new ElementPosition(left, top, 5.1f, 15.0f);
                this.Chart.Titles[1].ForeColor = Color.OrangeRed;
            }

            left += this.Chart.Width - 108;
            // The first title is always moved near the right edge, so the chart must have at least
            // one title.
            this.Chart.Titles[0].Position = new ElementPosition(left, top, 15.0f, 15.0f);
            this.Chart.Titles[0].ForeColor = Color.RoyalBlue;
            if (this.ChartArea.AxisY2 != null)
            {
                this.Chart.Titles[1].Position = new ElementPosition(left - 5, top, 22.0f, 15.0f);
            }
        }
        #endregion fourth
        #region second

        /// <summary>
        /// Handles the CollectionChanged event of the data items.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void DataItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => this.OnDataItemsCollectionChanged(e);

        /// <summary>
        /// Occurs when data items collection changed.
        /// </summary>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnDataItemsCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Add and Replace register the new items, and Reset runs the cleared handler. Remove
            // and Move reach only the shared steps at the end.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    this.OnDataItemAdded(item as DataItem);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.OnDataItemsCleared();
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var item in e.OldItems)
                {
                    this.OnDataItemRemoved(item as DataItem);
                }

                foreach (var item in e.NewItems)
                {
                    this.OnDataItemAdded(item as DataItem);
                }
            }

            // Every change, whatever its action, rechecks the data, reapplies scale and offset and
            // refits the X axis, in that order.
            this.CheckIfHasAnyData();

            this.SwitchPlotControler();

            this.Zoom(false);
        }

        /// <summary>
        /// Called when data items cleared.
        /// </summary>
        private void OnDataItemsCleared() => this.DataItems.ForEach(i => this.OnDataItemRemoved(i));

        #region deserialization/serialization

        /// <summary>
        /// Deserializes the specified argument in a different thread changing the state of the cursor in the identified plot and disabling the Plot Properties menu.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void Deserialize(DeserializeArgument argument) => DeviceResourcesProvider.Instance.ApplicationDispatcher.BeginInvoke((Action)(() =>
                                                                                                                                        {
                                                                                                                                            // The work is queued on the application dispatcher
                                                                                                                                            // instead of run inline, and any exception is logged
                                                                                                                                            // there because the caller has already returned.
                                                                                                                                            try
                                                                                                                                            {
                                                                                                                                                this.DeserializePrivate(argument);
                                                                                                                                            }
                                                                                                                                            catch (Exception exception)
                                                                                                                                            {
                                                                                                                                                this.LoggerManager.LogError(exception);
                                                                                                                                            }
                                                                                                                                        }));

        /// <summary>
        /// Deserializes the specified argument.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void DeserializePrivate(DeserializeArgument argument)
        {
            // onBegin runs before the deserializing flag is set, for example to show the wait
            // cursor.
            var onBegin = argument.OnBegin;

            if (onBegin != null)
            {
                onBegin();
            }

            this.IsDeserializing = true;

            // The tooltip shows a deserializing message while loading, and the previous text is
            // restored afterwards whether or not loading failed.
            string oldToolTipText = this.ToolTipText;
            this.ToolTipText = Resources.Label_MessageDeserializingPlot;

            try
            {
                // On success Stamp is replaced by the loaded configuration's value and the axes
                // are refit. On failure the error is logged, Stamp keeps its old value and
                // AdjustAxises is skipped.
                this.Stamp = this.dataService.DeserializeConfigurations(argument);
                this.AdjustAxises();
            }
            catch (Exception exception)
            {
                this.LoggerManager.LogError(exception);
            }

            this.ToolTipText = oldToolTipText;

            // render the plot completely
            this.Chart.SuppressExceptions = true;
            this.Chart.Invalidate();
            this.Chart.Update();
            var onCompleted = argument.OnCompleted;

            // The flag is cleared before onCompleted, so the callback already sees that
            // deserialization has ended.
            this.IsDeserializing = false;

            if (onCompleted != null)
            {
                onCompleted();
            }
        }
        #endregion
        #region lower

        /// <summary>
        /// Serializes the specified argument.
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void Serialize(SerializeArgument argument)
        {
            // Items whose view model was deleted are handed to the removed-item collection and
            // then taken out of DataItems before anything is written.
            var removedItems = this.DataItems.Where(item => item.PropertyViewModel.HasBeenDeleted).ToList();

            DataItemCollectionToRemovedDataItemCollection(removedItems);
            this.DataItems.RemoveAll(removedItems);

            var onBegin = argument.OnBegin;

            if (onBegin != null)
            {
                onBegin();
            }

            this.IsSerializing = true;

            // This method performs no writing itself; listeners of SerializationCompleted receive
            // the target file info straight away.
            this.SerializationCompleted?.Invoke(this, new SerializationCompletedEventArgs(argument.FileInfo));

            var onCompleted = argument.OnCompleted;

            if (onCompleted != null)
            {
                onCompleted();
            }

            // Unlike deserialization, the flag is cleared only after onCompleted. The scale and
            // offset pass then runs on the remaining items.
            this.IsSerializing = false;
            this.SwitchPlotControler();
        }

        #endregion
        #endregion second

        #region first

        /// <summary>
        /// Restore the axis to the minimum value.
        /// </summary>
        private void RestoreXAxisDefaultLabelStyleFormat()
        {
            // Writes the chart axis directly, resetting it to 0 to 30 with one-decimal labels. The
            // cached XMinimum and XMaximum keep their old values.
            this.ChartArea.AxisX.ScaleView.ZoomReset();
            this.ChartArea.AxisX.Maximum = 30;
            this.ChartArea.AxisX.Minimum = 0.0;
            this.ChartArea.AxisX.LabelStyle.Format = "F1";
        }

        private void UpdateAxisRangeOld(double dataMin, double dataMax)
        {
            var min = dataMin - BorderSize; // padding on the left
            var max = dataMax + BorderSize; // padding on the right

            // Y is padded by 10% of the current axis height on each side, so 0 to 100 becomes -10
            // to 110. A second call starts from that result and gives -22 to 122.
            var height = this.ChartArea.AxisY.Maximum - this.ChartArea.AxisY.Minimum; // to calculate 10% padding on the top

            var ymax = this.ChartArea.AxisY.Maximum + (0.1 * height);
            var ymin = this.ChartArea.AxisY.Minimum - (0.1 * height);

            // With the 30-second length, the X minimum is raised to the whole-second view position
            // (NaN becomes that position), and the padded X and Y ranges are applied.
            if (this.XAxisLength == 30 && this.firstAxisY.Enabled == AxisEnabled.True)
            {
                if (min < (int)this.ChartArea.AxisX.ScaleView.Position || double.IsNaN(min))
                {
                    min = (int)this.ChartArea.AxisX.ScaleView.Position;
                }

                this.SetNamedAxisMinValue(AxisName.X, min);
                this.SetNamedAxisMaxValue(AxisName.X, max);
                this.SetNamedAxisMinValue(AxisName.Y, ymin);
                this.SetNamedAxisMaxValue(AxisName.Y, ymax);
            }
            else if (this.firstAxisY.Enabled == AxisEnabled.True)
            {
                this.ChartArea.AxisX.ScaleView.Size = this.XAxisLength;
                if (max > this.xAxisLength)
                {
                    if (min < 1 || double.IsNaN(min))
                    {
                        min = 1;
                    }

                    this.SetNamedAxisMinValue(AxisName.X, min);
                    this.SetNamedAxisMaxValue(AxisName.X, max);
                }
                else
                {
                    this.SetNamedAxisMinValue(AxisName.X, 1);
                    this.SetNamedAxisMaxValue(AxisName.X, this.xAxisLength);
                    this.ChartArea.AxisY.ScaleView.Position = 0;
                    this.ChartArea.AxisY.ScaleView.Size = 100;
                }
            }
            else
            {
                this.ChartArea.AxisY.ScaleView.Position = 0;
                this.ChartArea.AxisY.ScaleView.Size = 100;
                this.ChartArea.AxisX.ScaleView.Position = 0;
                this.ChartArea.AxisX.ScaleView.Size = 100;
            }
        }

        /// <summary>
        /// Determines whether the memory is not overloaded.
        /// </summary>
        /// <returns>Dialog result.</returns>
        private DialogResult IsMemoryNotOverloarded()
        {
            try
            {
                // The cache path's length in bytes, converted to megabytes, is what gets compared
                // with MaxUsageMemoryAmount.
                var fs = new FileSystem();
                var fileInfo = fs.FileInfo.FromFileName(PlotPro.UserParameter.CacheAndTempPath);

                var cacheSize = ValueUtils.ConvertBytesToMegabytes(fileInfo.Length);

                // Without available memory, a Yes/No message is returned. ImportPlot acts only on
                // OK or Cancel, so either answer ends the import with no further action.
                if (!this.IsMemoryAvailable(PlattformBitSize))
                {
                    return MessageDisplayService.GetResult(DialogResultExtensions.YesNo, MessageBoxTypes.Exclamation, Resources.MessageNoMemoryAvailable);
                }

                {
                    // Within the limit, the import may go ahead at once.
                    if (cacheSize <= MaxUsageMemoryAmount)
                    {
                        return DialogResult.OK;
                    }
                }

                // Application is going to drop oldest plot data.
                this.DataItems.ForEachReverse(item =>
                {
                    if (item.XData.Count < 100)
                    {
                        item.ClearSeries();
                    }
                });

                cacheSize = ValueUtils.ConvertBytesToMegabytes(fileInfo.Length);

                if (cacheSize <= MaxUsageMemoryAmount)
                {
                    return DialogResult.OK;
                }

                // Still over the limit: OK lets the import proceed, and Cancel makes ImportPlot
                // open the workspace instead.
                return MessageDisplayService.GetResult(DialogResultExtensions.OkCancel, MessageBoxTypes.Exclamation, Resources.MessageLargeAmountOfMemoryNeeded);
            }
            catch (Exception exception)
            {
                this.LoggerManager.LogError(exception);
                // Any error yields None, which ImportPlot treats as neither OK nor Cancel.
                return DialogResult.None;
            }
        }

        /// <summary>
        /// Perform importing of plot.
        /// </summary>
        private void ImportPlot(object sender)
        {
            try
            {
                var dialogResult = this.IsMemoryNotOverloarded();

                if (dialogResult == DialogResult.OK)
                {
                    // Shows the wait cursor at the start of deserialization and the default cursor
                    // when it completes.
                    var onBegin = new Action(() => this.SetCursorToWaitState());
                    var onCompleted = new Action(() => this.SetCursorToDefaultState());

                    // The menu's owner serves as the owner window when the click came from a menu
                    // item; otherwise it is null.
                    var ownerWindow = (sender as ToolStripMenuItem)?.Owner;
                    this.Deserialize(new DeserializeArgument(null, this.ToFileInfo(), onBegin, onCompleted, ownerWindow));
                }
                else if (dialogResult == DialogResult.Cancel)
                {
                    this.OpenWorkspace(null, null);
                }
            }
            catch (Exception exception)
            {
                this.LoggerManager.LogError(exception);
            }
        }

        private void ExportPlot()
        {
            this.ExportView();
        }

        private void SwitchTooltipFunction()
        {
            // Toggles the mode; the menu caption then names the opposite action, for example
            // "disable" while the tooltip is on.
            this.EnableTooltip(!this.IsTooltipEnabled);
            this.SwitchTooltipMenuItem.Text = this.IsTooltipEnabled ? Resources.CaptionDisableTooltip : Resources.CaptionEnableTooltip;
            this.OnHideMenu(this, null);
        }

        /// <summary>
        /// Golds the tooltip's position.
        /// </summary>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event
        /// data.</param>
        private void GoldTooltipPosition(MouseEventArgs e)
        {
            int xPixelPosition = e.X;
            // Hits the plotting area first. A strip line there is tested again without a type
            // filter so that the element under the pointer is reported.
            var coords = this.Chart.HitTest(xPixelPosition, e.Y, ChartElementType.PlottingArea);

            if (coords.Object is StripLine)
            {
                coords = this.Chart.HitTest(xPixelPosition, e.Y);
            }

            // Over the cursor area, the sampled pixel moves 5 pixels against the sliding
            // direction.
            if (this.cursorArea.CursorAreaHitTest(e))
            {
                if (this.slidingTimeRight)
                {
                    xPixelPosition -= 5;
                }
                else
                {
                    xPixelPosition += 5;
                }
            }

            // y is NaN outside the plotting area, without data, or beyond XMaximum; otherwise it
            // is the Y value under the pointer.
            var x = this.ChartArea.AxisX.PixelPositionToValue(xPixelPosition); // The Axis X value for position in pixels.
            var y = (coords.ChartElementType == ChartElementType.PlottingArea && this.HasAnyData && x <= this.XMaximum) ? this.ChartArea.AxisY.PixelPositionToValue(e.Y) : double.NaN; // The Axis Y value for position in pixels.
        }

        /// <summary>
        /// Handles the DeviceChanged event of the DeviceResourcesProvider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The DeviceResourcesProviderEventArgs instance containing the event data.</param>
        private void DeviceChangedEventHandler(object sender, DeviceResourcesProviderEventArgs e)
        {
            // The combo cell comes from the first legend's first custom item, and SingleOrDefault
            // throws if that item holds more than one. Aliases are appended to the existing
            // entries, and nothing is added when the cell is missing.
            var comboBox = this.Chart.Legends[0].CustomItems[0].Cells.OfType<ComboBoxPropertiesCell>().SingleOrDefault();
            this.resourcesProvider.AvailableDevices.ForEach(i =>
                                                             {
                                                                 if (comboBox != null)
                                                                 {
                                                                     comboBox.ComboBox.Items.Add(i.Alias);
                                                                 }
                                                             });
        }

        #endregion first

        #region serialization

        /// <summary>
        /// Forwards the serializer's completion to this control's DeserializationCompleted raising
        /// method.
        /// </summary>
        private void PlotConfigurationSerializer_DeserializationCompleted(object sender, EventArgs e) =>
            this.OnDeserializationCompleted();

        #endregion serialization
    }
}
