/*
 * A WinForms chart control for data logger recordings. It embeds a DataLoggerController button
 * strip, a vertical cursor line drawn after each chart paint, and a clear-data context menu item.
 * Initialize binds it to an IDataLoggerViewModel. Controller clicks call the model's Configure,
 * Start, Stop, Trigger, Upload or Clear under a wait cursor. The model's property,
 * synchronization, configuration and signal-collection events flow back to raise StatusChanged,
 * add, rename or remove plotted items, or reload the plot. Loading from a file or from the model's
 * plot data goes through LoadPlot, and Destroy or Dispose detach the handlers Initialize attached.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.Controls.Ploting.PrinterChart;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using Core.Lib.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO.Abstractions;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Properties;
using Cursor = System.Windows.Forms.Cursor;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
    /// <summary>
    /// Class representing data plot with data logger specific elements
    /// </summary>
    public partial class DataLoggerPlot : Plot, IDataLoggerControllerStatusSource, IDataLoggerModelSource
    {
        /// <summary>
        /// Button strip created in the constructor and added as a child control. Its Enabled and
        /// Visible back ControllerEnabled and DisplayController, and its click events are routed to
        /// the model-calling handlers below.
        /// </summary>
        private DataLoggerController m_controller;
        /// <summary>
        /// Vertical cursor line over the chart. ChartPostPaint refreshes it after each paint, and
        /// EnableCursor and DisableCursor switch it on and off. It is nulled during disposal.
        /// </summary>
        private ChartVerticalLine m_cursor;
        /// <summary>
        /// Kept so the item's text can be retranslated in InitializeComponentText and its Click
        /// handler detached in Dispose.
        /// </summary>
        private ToolStripMenuItem m_clearDataMenuItem;

        /// <inheritdoc />
        public virtual event EventHandler<DataLoggerControllerStatusEventArgs> StatusChanged;

        /// <summary>
        /// The controller is built before the cursor and the menu item. Reading SpecificMenuItems
        /// once here stores the created item in m_clearDataMenuItem. Model stays null until
        /// Initialize runs.
        /// </summary>
        public DataLoggerPlot()
        {
            InitializeControllerComponent();
            m_cursor = new ChartVerticalLine(Chart);
            AddMenuItems(SpecificMenuItems);
        }

        /// <summary>
        /// Passes straight through to the embedded controller, which exists from construction
        /// onward.
        /// </summary>
        public virtual bool ControllerEnabled
        {
            get { return m_controller.Enabled; }
            set { m_controller.Enabled = value; }
        }

        /// <summary>
        /// SwitchPlotControler toggles this together with the chart's default legend and the pin
        /// button image.
        /// </summary>
        public virtual bool DisplayController
        {
            get { return m_controller.Visible; }
            set { m_controller.Visible = value; }
        }

        /// <summary>
        /// Assigned only by Initialize. Until then it is null, and the click handlers and
        /// RaiseStatusChanged dereference it without a check.
        /// </summary>
        public virtual IDataLoggerViewModel Model { get; private set; }

        private IEnumerable<ToolStripItem> SpecificMenuItems
        {
            // Each read builds a new menu item, stores it in m_clearDataMenuItem and subscribes
            // ClearDataMenuClick before returning it as a one-item sequence.
            get
            {
                m_clearDataMenuItem =
                    new ToolStripMenuItem(Translator.Translate(DataLoggerTranslations.ClearData))
                    {
                        Image = Properties.Resources.clear
                    };
                m_clearDataMenuItem.Click += ClearDataMenuClick;
                return new[]
                {
                    m_clearDataMenuItem
                };
            }
        }

        /// <inheritdoc />
        public override void AddDataItem(DataItem dataItem)
        {
            // A signal is identified by its parameter group number and index, not by the item
            // instance. A second item with the same address is dropped without notice. An item
            // with no address is never treated as a duplicate.
            if (dataItem?.ParameterAddress != null
                && m_dataItems.Any(x => x.ParameterAddress?.GroupNumber == dataItem?.ParameterAddress?.GroupNumber
                                     && x.ParameterAddress?.Index == dataItem?.ParameterAddress?.Index))
            {
                return;
            }

            base.AddDataItem(dataItem);
        }

        /// <inheritdoc />
        public override void ClearDataItems()
        {
            base.ClearDataItems();
            // Nothing is left to point at after clearing, so the cursor is switched off through
            // InvokeOnGui and the chart is invalidated.
            this.InvokeOnGui(() => DisableCursor());
        }

        public override void ClearWholePlot()
        {
            base.ClearWholePlot();
            this.InvokeOnGui(() => DisableCursor());
        }

        public virtual void DeserializePlot(string dataFilePath)
        {
            // Passing true makes LoadPlot hand the file's result to Model.ConfigureViewModel
            // instead of adding its items to the chart directly.
            LoadPlot(() => DeserializeFrom(dataFilePath), true);
        }

        /// <summary>
        /// Destroys the instance
        /// </summary>
        public virtual void Destroy()
        {
            // Model is null when Initialize never ran. These five removals mirror the
            // subscriptions made in Initialize.
            if (Model != null)
            {
                Model.PropertiesChanged -= ModelOnPropertiesChanged;
                Model.PropertyChanged -= ModelPropertyChanged;
                Model.ModelConfigured -= ViewModelOnModelConfigured;
                Model.SynchronizationChanged -= ViewModelOnSynchronizationChanged;
                Model.Signals.CollectionChanged -= DataItemOnCollectionChanged;
            }

            ClearDataItems();
        }

        /// <summary>
        /// Initializes the instance
        /// </summary>
        /// <param name="uiService">User and GUI Interface service</param>
        /// <param name="memoryInterruptManager">Memory and interrupt manager</param>
        /// <param name="deviceConnectivityService">the device connectivity service.</param>
        /// <param name="serializationManager">the data logger serialization manager.</param>
        public virtual void Initialize(IUIService uiService, IFileSystem fileSystem, IMemoryInterruptManager memoryInterruptManager, IMemoryUtils memoryUtils,
            IDeviceConnectivityService deviceConnectivityService, IPlotSerializationManager serializationManager, IDataLoggerViewModel model, IDSLoggerManager loggerManager)
        {
            LoggerManager = loggerManager;
            Model = model;
            // These five subscriptions are the ones Destroy and Dispose remove. Assigning a second
            // model without calling Destroy first would leave the earlier model's handlers
            // attached.
            Model.PropertiesChanged += ModelOnPropertiesChanged;
            Model.PropertyChanged += ModelPropertyChanged;
            Model.SynchronizationChanged += ViewModelOnSynchronizationChanged;
            Model.ModelConfigured += ViewModelOnModelConfigured;
            Model.Signals.CollectionChanged += DataItemOnCollectionChanged;

            m_serializationManager = serializationManager;
            m_uiService = uiService;
            m_fileSystem = fileSystem;
            m_memoryInterruptManager = memoryInterruptManager;
            m_memoryUtils = memoryUtils;
            m_deviceConnectivityService = deviceConnectivityService;
            // The printer is built from this plot and the same memory utilities, UI service and
            // logger manager passed in here.
            m_printer = new PlotPrinter(new PrinterChartFactory(this, memoryUtils, uiService, LoggerManager), LoggerManager);
            // Reports status immediately, so listeners get the initial controller state without
            // waiting for a model event.
            RaiseStatusChanged();
        }

        /// <inheritdoc />
        public override void InitializeComponentText()
        {
            // Retranslation can be requested after disposal. Returning early keeps the base and
            // child controls from being touched once disposed.
            if (IsDisposed)
            {
                return;
            }

            base.InitializeComponentText();
            // Both checks guard the calls made before the constructor or after disposal has nulled
            // these references.
            if (m_clearDataMenuItem != null)
            {
                m_clearDataMenuItem.Text = Translator.Translate(DataLoggerTranslations.ClearData);
            }
            if (m_controller != null)
            {
                m_controller.InitializeComponentText();
            }
        }

        /// <inheritdoc />
        public override void SerializeTo(string dataFilePath)
        {
            // Without a model the plot is still written, just with no custom metadata properties.
            var plotMetadataCustomProperties = new Dictionary<string, string>();
            if (Model != null)
            {
                // The plot data is refreshed first so the copied properties match the model's
                // current state. The new dictionary is a copy, so later changes in the model do
                // not alter what is passed on.
                Model.RefreshPlotData();
                plotMetadataCustomProperties = new Dictionary<string, string>(Model.PlotData.MetaData.CustomPropertiesAsString);
            }

            SerializeTo(dataFilePath, plotMetadataCustomProperties);
        }

        protected override void AdjustXAxisToFixedSize(double dataMin, double dataMax)
        {
            // NaN bounds mean there is no data range to show, so the axis keeps its current
            // limits.
            if (double.IsNaN(dataMin) || double.IsNaN(dataMax))
            {
                return;
            }

            ChartArea.AxisX.Minimum = dataMin.TrimValueToPlotLimits();
            ChartArea.AxisX.Maximum = dataMax.TrimValueToPlotLimits();
            // Resetting the scale view position and size to NaN and scrolling to NaN drops any
            // zoom or scroll, so the full range set above is visible.
            ChartArea.AxisX.ScaleView.Position = double.NaN;
            ChartArea.AxisX.ScaleView.Size = double.NaN;
            ChartArea.AxisX.ScaleView.Scroll(double.NaN);
        }

        protected override double CalculateXMin()
        {
            // An empty or missing item list starts the axis at 0. Otherwise the earliest
            // StartingPoint wins; for example, items starting at 2.5 and 1.0 give 1.0.
            if (m_dataItems == null || m_dataItems.Count == 0)
            {
                return 0;
            }

            return m_dataItems.Min(x => x.StartingPoint);
        }

        /// <summary>
        /// Draws the cursor line after the chart has been painted
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the <see cref="ChartPaintEventArgs"/> instance containing the event data.</param>
        protected override void ChartPostPaint(object sender, ChartPaintEventArgs e)
        {
            // The cursor is handled after the base painting. Its border points are taken from this
            // paint's graphics before Invalidate is called with the same graphics.
            base.ChartPostPaint(sender, e);
            var chartGraphics = e.ChartGraphics;
            m_cursor.SetChartBorderPoints(chartGraphics);
            m_cursor.Invalidate(chartGraphics);
        }

        /// <inheritdoc />
        protected override void Deserialize(DeserializeArgument argument)
        {
            // A missing file is ignored without clearing the current plot, because the clearing
            // happens inside LoadPlot.
            if (m_fileSystem.File.Exists(argument.Filename))
            {
                DeserializePlot(argument.Filename);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The cursor is released whether or not disposing is true, and nulled so a repeated
            // Dispose skips it.
            if (m_cursor != null)
            {
                m_cursor.Dispose();
                m_cursor = null;
            }

            // Base disposal runs before the menu item is released and before the model handlers
            // are detached.
            base.Dispose(disposing);

            if (m_clearDataMenuItem != null)
            {
                m_clearDataMenuItem.Click -= ClearDataMenuClick;
                m_clearDataMenuItem.Dispose();
                m_clearDataMenuItem = null;
            }

            // These are the same removals as in Destroy, so the model stops calling into a
            // disposed control.
            if (Model != null)
            {
                Model.PropertiesChanged -= ModelOnPropertiesChanged;
                Model.PropertyChanged -= ModelPropertyChanged;
                Model.ModelConfigured -= ViewModelOnModelConfigured;
                Model.SynchronizationChanged -= ViewModelOnSynchronizationChanged;
                Model.Signals.CollectionChanged -= DataItemOnCollectionChanged;
            }
        }

        protected override string GetDefaultLabelStyleFormat()
        {
            // Axis labels are shown with three fixed decimals; for example, 1.5 is shown as 1.500.
            return "F3";
        }

        protected override string GetLabelStyleFormat()
        {
            return "F3";
        }

        /// <inheritdoc />
        protected override void Serialize(SerializeArgument argument)
        {
            SerializeTo(argument.Filename);
        }

        /// <inheritdoc />
        protected override void SwitchPlotControler()
        {
            // Hiding the controller also hides the default legend and shows the PinOff image.
            // Showing it reverses both and recenters the controller, whose position may be stale
            // after resizes while hidden.
            if (DisplayController)
            {
                ChartExtensions.DefaultLegend(Chart).Enabled = false;
                DisplayController = false;
                btnControlSwitch.Image = Properties.Resources.PinOff;
            }
            else
            {
                ChartExtensions.DefaultLegend(Chart).Enabled = true;
                DisplayController = true;
                btnControlSwitch.Image = Properties.Resources.PinOn;
                UpdatePlotControlerLocation();
            }
        }

        /// <inheritdoc />
        protected override void UpdatePlotControlerLocation()
        {
            // Despite its name, this is the gap kept between the controller's bottom edge and the
            // control's bottom edge.
            const int topMargin = 4;
            if (IsDisposed || m_controller == null || m_controller.IsDisposed)
            {
                return;
            }

            // The controller is centred horizontally and sits just above the bottom. For example,
            // width 600, height 400 and a 180 by 23 controller give x = 300 - 90 = 210 and y = 400
            // - 23 - 4 = 373.
            var locationX = Width / 2 - m_controller.Width / 2;
            m_controller.Location = new Point(locationX, Height - m_controller.Height - topMargin);
        }

        #region Private

        private void CommentsClick(object sender, EventArgs eventArgs)
        {
            // The dialog is preloaded with the current comments. Cancelling changes nothing, and
            // OnCommentsChanged is raised only when the confirmed text differs.
            CommentsDialog.Comments = Comments;
            if (CommentsDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var plotDescription = CommentsDialog.Comments;
            if (Comments != plotDescription)
            {
                Comments = plotDescription;
                OnCommentsChanged(EventArgs.Empty);
            }
        }

        private void ConfigureClick(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor covers the possibly slow model call, and finally restores the
                // default cursor even if Configure throws. The other controller handlers below
                // follow the same pattern.
                Cursor.Current = Cursors.WaitCursor;
                Model.Configure();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void ControllerClearButtonClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Model.Clear();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void StartClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Model.Start();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void StopClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Model.Stop();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void TriggerClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Model.Trigger();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void UploadClick(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Model.Upload();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private LiveDataItem FindLiveDataItem(string name)
        {
            // The search runs under m_syncRoot. It ignores items that are not LiveDataItem and
            // returns the first display-name match, or null when none matches.
            lock (m_syncRoot)
            {
                return m_dataItems.OfType<LiveDataItem>().FirstOrDefault(x => x.DisplayName == name);
            }
        }

        private LiveDataItem FindLiveDataItemByBinding(string dataBinding)
        {
            lock (m_syncRoot)
            {
                // The same as FindLiveDataItem, but matches on DataBinding. The Remove branch uses
                // it as a fallback when no display name matches.
                return m_dataItems.OfType<LiveDataItem>().FirstOrDefault(x => x.DataBinding == dataBinding);
            }
        }

        private void ClearDataMenuClick(object sender, EventArgs e)
        {
            // OnViewChangedByUser follows the clear, so listeners learn the view was changed by a
            // user action.
            Clear();
            OnViewChangedByUser();
        }

        private void ModelOnPropertiesChanged(object sender, DataloggerChangedEventArgs args)
        {
            // Any of the listed setting names triggers a status refresh; every other property name
            // is ignored.
            if (args.PropertyName == nameof(IDataLoggerViewModel.Signals))
            {
                RaiseStatusChanged();
            }
            if (args.PropertyName == nameof(IDataLoggerSettingsViewModel.Status))
            {
                RaiseStatusChanged();
            }
            if (args.PropertyName == nameof(IDataLoggerSettingsViewModel.Status))
            {
                RaiseStatusChanged();
            }
            if (args.PropertyName == nameof(IDataLoggerSettingsViewModel.TriggeredBy))
            {
                RaiseStatusChanged();
            }
            if (args.PropertyName == nameof(IDataLoggerSettingsViewModel.PostTriggerTime))
            {
                RaiseStatusChanged();
            }
            if (args.PropertyName == nameof(IDataLoggerSettingsViewModel.Interval))
            {
                RaiseStatusChanged();
            }
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Besides the signal list, a change in the number of available signals also refreshes
            // the controller status.
            if (e.PropertyName == nameof(IDataLoggerViewModel.Signals))
            {
                RaiseStatusChanged();
            }
            if (e.PropertyName == nameof(IDataLoggerViewModel.AvailableSignalsCount))
            {
                RaiseStatusChanged();
            }
        }

        private void ViewModelOnSynchronizationChanged(object sender, EventArgs e)
        {
            RaiseStatusChanged();
        }

        private void ViewModelOnModelConfigured(object sender, ModelConfiguredEventArgs e)
        {
            // Any mode other than Resized reloads the chart from Model.PlotData, passing false so
            // the model is not reconfigured from its own data. Resized leaves the plot as it is.
            if (e.Mode != ModelConfiguredEventArgs.ConfiguredMode.Resized)
            {
                LoadPlot(DisplayData, false);
                return;
            }

            // A local function used as the loader delegate, so LoadPlot reads Model.PlotData at
            // call time.
            PlotDeserializationResult DisplayData()
            {
                return Model.PlotData;
            }
        }

        private void DataItemOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Events arriving after disposal are dropped. Otherwise BeginInvoke re-enters this
            // same method on the UI thread without blocking the sender.
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => DataItemOnCollectionChanged(sender, e)));
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Entries that are not LiveDataItem are skipped. AddDataItem still drops a
                    // signal whose parameter address is already plotted.
                    foreach (var newItem in e.NewItems)
                    {
                        var liveDataItem = newItem as LiveDataItem;
                        if (liveDataItem == null)
                            continue;

                        AddDataItem(liveDataItem);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Old and new entries are paired by position up to the shorter list; for
                    // example, 3 old and 2 new entries update only the first two pairs.
                    for (var index = 0; index < Math.Min(e.OldItems.Count, e.NewItems.Count); index++)
                    {
                        var oldItem = e.OldItems[index] as LiveDataItem;
                        if (oldItem == null)
                            continue;

                        var newItem = e.NewItems[index] as LiveDataItem;
                        if (newItem == null)
                            continue;

                        // The plotted item is found by the old display name and updated in place,
                        // so its data is kept while its name, binding and address change. The
                        // change event is raised once per updated pair.
                        var plotItem = FindLiveDataItem(oldItem.DisplayName);
                        if (plotItem == null)
                            continue;

                        plotItem.DisplayName = newItem.DisplayName;
                        plotItem.ResetTranslatedDisplayName();
                        plotItem.DataBinding = newItem.DataBinding;
                        plotItem.ParameterAddress = newItem.ParameterAddress;
                        plotItem.RefreshTranslatedTexts();
                        OnDataItemsCollectionChanged(e);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        var liveDataItem = oldItem as LiveDataItem;
                        if (liveDataItem == null)
                            continue;

                        // Matching tries the display name first and falls back to the data
                        // binding. The fallback covers an item whose name was changed.
                        var plotItem = FindLiveDataItem(liveDataItem.DisplayName) ?? FindLiveDataItemByBinding(liveDataItem.DataBinding);
                        if (plotItem != null)
                        {
                            RemoveDataItem(plotItem);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset clears the whole plot, which also switches the cursor off.
                    ClearWholePlot();
                    break;
            }
        }

        private void RaiseStatusChanged()
        {
            // With the null-conditional call, GetControllerStatus is evaluated only when there are
            // subscribers. The controller is then repositioned on the GUI thread.
            StatusChanged?.Invoke(this, Model.GetControllerStatus());
            this.InvokeOnGui(UpdatePlotControlerLocation);
        }

        private void DisableCursor()
        {
            m_cursor.CursorEnabled = false;
            Chart.Invalidate();
        }

        private void LoadPlot(Func<PlotDeserializationResult> deserialize, bool configureViewModel)
        {
            // The plot is always cleared first. An Empty result then resets the title, comments
            // and stamp (to today's date) and stops after reporting status.
            ClearWholePlot();
            var plotDeserializationResult = deserialize();
            if (plotDeserializationResult == PlotDeserializationResult.Empty)
            {
                this.InvokeOnGui(() => SetTitle(string.Empty));
                Comments = string.Empty;
                Stamp = DateTime.Today;
                RaiseStatusChanged();
                return;
            }

            // When true, the result goes to the model. Otherwise its items are added to the chart
            // directly, and a null item list adds nothing.
            if (configureViewModel)
            {
                Model.ConfigureViewModel(plotDeserializationResult);
            }
            else if (plotDeserializationResult.Items != null)
            {
                this.InvokeOnGui(() => AddRangeDataItems(plotDeserializationResult.Items));
            }

            if (plotDeserializationResult.MetaData != null)
            {
                // The title is set on the GUI thread. Comments and Stamp are assigned on the
                // calling thread.
                this.InvokeOnGui(() => SetTitle(plotDeserializationResult.MetaData.Title));
                Comments = plotDeserializationResult.MetaData.Comments;
                Stamp = plotDeserializationResult.MetaData.Stamp;

                // A saved viewport restores both the horizontal and vertical zoom, after the items
                // have been added.
                if (plotDeserializationResult.MetaData.VieportSettings != null)
                {
                    this.InvokeOnGui(() =>
                    {
                        var vieportSettings = plotDeserializationResult.MetaData.VieportSettings;
                        ApplyHorizontalPlotView(vieportSettings.ViewXMin, vieportSettings.ViewXMax);
                        ApplyVerticalPlotView(vieportSettings.ViewYMin, vieportSettings.ViewYMax);
                    });
                }
            }

            // The cursor is shown only when the loaded plot holds data. Status is reported last,
            // after the whole load.
            this.InvokeOnGui(() =>
            {
                if (HasAnyData)
                {
                    EnableCursor();
                }
                else
                {
                    DisableCursor();
                }
            });
            RaiseStatusChanged();
        }

        private void EnableCursor()
        {
            m_cursor.CursorEnabled = true;
            // Enabling also moves the cursor indicator back to X position 0.
            m_cursor.IndicatorAxisXPosition = 0;
            Chart.Invalidate();
        }

        private void InitializeControllerComponent()
        {
            m_controller = new DataLoggerController();
            SuspendLayout();
            // These are the starting location and size. UpdatePlotControlerLocation later
            // recomputes the location from the control's size.
            m_controller.Location = new Point(169, 289);
            m_controller.Name = "controller";
            m_controller.Size = new Size(180, 23);
            m_controller.TabIndex = 7;
            m_controller.ClearClick += ControllerClearButtonClick;
            m_controller.CommentsClick += CommentsClick;
            m_controller.ConfigureClick += ConfigureClick;
            m_controller.StartClick += StartClick;
            m_controller.StopClick += StopClick;
            m_controller.TriggerClick += TriggerClick;
            m_controller.UploadClick += UploadClick;
            Controls.Add(m_controller);
            Name = "btnControlSwitch";
            // Child index 0 is the front of the z-order. Setting the controller last puts it on
            // top, with the switch button just behind it, so the chart does not cover either.
            Controls.SetChildIndex(btnControlSwitch, 0);
            Controls.SetChildIndex(m_controller, 0);
            ResumeLayout(false);
        }
        #endregion
    }
}
