/*
 * Extends the base plot with a data logger: a view model passed to Initialize decides what the
 * chart shows, and a floating controller strip forwards start, stop, trigger, upload, configure,
 * clear and comments clicks to that model. Initialize must run before the members that use the
 * model, since it stores the services, builds the printer and subscribes five model events;
 * Destroy and Dispose detach them again. Signal collection changes, configuration and status
 * properties of the model become data item edits, reloads and StatusChanged raises. File loads and
 * the model's plot data both pass through DeserializeDataFile, which clears the plot, applies
 * items or configuration plus metadata, then refreshes the cursor and controller status.
 */
namespace DRAVEVIO.DriveStartup.Controls.DataLogger
{
  #region Using Directives

  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using System.Windows.Forms.DataVisualization.Charting;
  using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
  using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
  using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
  using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
  using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
  using global::Core.Lib.Extensions;
  using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
  using DRAVEVIO.DriveStartup.Services.Api.Device;
  using DRAVEVIO.DriveStartup.WizardEngine;

  #endregion

  public partial class DataLoggerPlot : Ploting.Plot, IDataLoggerControllerStatusSource, IDataLoggerModelSource
  {
    /// <summary>
    /// Raised from UpdateDataLoggerControllerImageStatus with the model's controller status
    /// whenever a status-relevant model property or the synchronization changes.
    /// </summary>
    public virtual event EventHandler<DataLoggerControllerStatusEventArgs> StatusChanged;

    /// <summary>
    /// Passes straight through to the controller strip's Enabled flag; the property keeps no state
    /// of its own.
    /// </summary>
    public virtual bool ControllerEnabled
    {
      get
      {
        return m_controller.Enabled;
      }
      set
      {
        m_controller.Enabled = value;
      }
    }

    /// <summary>
    /// Passes straight through to the controller strip's visibility; SwitchPlotControler toggles it
    /// together with the chart's default legend.
    /// </summary>
    public virtual bool DisplayController
    {
      get
      {
        return m_controller.Visible;
      }
      set
      {
        m_controller.Visible = value;
      }
    }

    /// <summary>
    /// Set only by Initialize and null before that; Destroy, Dispose and SerializeTo test for null
    /// before using it.
    /// </summary>
    public virtual IDataLoggerViewModel Model
    {
      get;
      private set;
    }

    private IEnumerable<ToolStripItem> SpecificMenuItems
    {
      get
      {
        // Each read builds a fresh Clear item and overwrites m_clearMenuItem, so the field holds
        // the item from the latest read; that is the one InitializeComponentText retranslates and
        // Dispose detaches.
        m_clearMenuItem = new ToolStripMenuItem
        {
          Text = Translator.Translate(DataLoggerConstants.MenuItemClearId),
          Image = Properties.Resources.clear
        };
        m_clearMenuItem.Click += HandleClearPlotMenuItemClick;
        return new ToolStripItem[] { m_clearMenuItem };
      }
    }

    public override void AddDataItem(DataItem dataItem)
    {
      // Items count as duplicates when group number and index both match. An item with no
      // address is never treated as a duplicate.
      if (dataItem?.ParameterAddress == null || !m_dataItems.Any(x => x.ParameterAddress?.GroupNumber == dataItem?.ParameterAddress?.GroupNumber
                             && dataItem?.ParameterAddress?.Index == x.ParameterAddress?.Index))
      {
        // Example: with an item at group 3, index 7 already present, another at group 3, index 7
        // is dropped, while group 3, index 8 is added. A null item also reaches this call, because
        // the null-conditional test is then true.
        base.AddDataItem(dataItem);
      }
    }

    public override void ClearDataItems()
    {
      base.ClearDataItems();
      // The base removes the items first; the cursor reset then goes through InvokeOnGui because
      // it touches the cursor and chart.
      FormsExtensions.InvokeOnGui(this, () => ClearDataLoggerPlotControls());
    }

    public override void ClearWholePlot()
    {
      base.ClearWholePlot();
      FormsExtensions.InvokeOnGui(this, () => ClearDataLoggerPlotControls());
    }

    public virtual void DeserializePlot(string dataFilePath)
    {
      // configure is true here, so a non-empty result is handed to Model.ConfigureViewModel rather
      // than added as data items directly.
      DeserializeDataFile(() => DeserializeFrom(dataFilePath), true);
    }

    public virtual void Destroy()
    {
      // Detaches the five handlers that Initialize attached, then clears the data items; the Model
      // reference itself is kept.
      if (Model != null)
      {
        Model.PropertiesChanged -= Model_PropertiesChanged;
        Model.ModelConfigured -= Model_ModelConfigured;
        Model.PropertyChanged -= m_controller_PropertyChanged;
        Model.Signals.CollectionChanged -= ViewModel_Signals_CollectionChanged;
        Model.SynchronizationChanged -= ViewModel_SynchronizationChanged;
      }

      ClearDataItems();
    }

    public virtual void Initialize(IUIService uiService,
                                   System.IO.Abstractions.IFileSystem fileSystem,
                                   IMemoryInterruptManager memoryInterruptManager,
                                   IMemoryUtils memoryUtils,
                                   IDeviceConnectivityService deviceConnectivityService,
                                   IPlotSerializationManager serializationManager,
                                   IDataLoggerViewModel model, Utils.IDSLoggerManager loggerManager)
    {
      m_uiService = uiService;
      m_fileSystem = fileSystem;
      m_memoryInterruptManager = memoryInterruptManager;
      m_memoryUtils = memoryUtils;
      m_deviceConnectivityService = deviceConnectivityService;
      m_serializationManager = serializationManager;

      LoggerManager = loggerManager;
      // Built after LoggerManager and m_memoryUtils are set, because the printer factory receives
      // both.
      m_printer = new Ploting.PlotPrinter(new Ploting.PrinterChart.PrinterChartFactory(this, m_memoryUtils, m_uiService, LoggerManager), LoggerManager);

      this.Model = model;
      Model.PropertiesChanged += Model_PropertiesChanged;
      Model.SynchronizationChanged += ViewModel_SynchronizationChanged;
      Model.PropertyChanged += m_controller_PropertyChanged;
      Model.ModelConfigured += Model_ModelConfigured;
      Model.Signals.CollectionChanged += ViewModel_Signals_CollectionChanged;

      // Raised once at the end so listeners and the controller position reflect the model's status
      // right away.
      UpdateDataLoggerControllerImageStatus();
    }

    public override void InitializeComponentText()
    {
      // Retranslation is skipped once disposed; the null checks below cover calls made before
      // SpecificMenuItems was read or the controller was built.
      if (IsDisposed)
        return;

      base.InitializeComponentText();
      if (m_clearMenuItem != null)
        m_clearMenuItem.Text = Translator.Translate(DataLoggerConstants.MenuItemClearId);
      if (m_controller != null)
        m_controller.InitializeComponentText();
    }

    public override void SerializeTo(string dataFilePath)
    {
      Dictionary<string, string> customPropertiesAsString;

      if (Model != null)
      {
        // RefreshPlotData runs first so the metadata copied below is current; the copy keeps later
        // model changes out of what is written.
        Model.RefreshPlotData();
        customPropertiesAsString = new Dictionary<string, string>(Model.PlotData.MetaData.CustomPropertiesAsString);
      }
      else
      {
        // Without a model the file gets an empty set of custom properties.
        customPropertiesAsString = new Dictionary<string, string>();
      }

      SerializeTo(dataFilePath, customPropertiesAsString);
    }

    protected override void AdjustXAxisToFixedSize(double dataMin, double dataMax)
    {
      // If either bound is NaN the axis is left as it is.
      if (double.IsNaN(dataMin))
      {
        return;
      }

      if (double.IsNaN(dataMax))
      {
        return;
      }

      // Bounds are trimmed to the plot limits, then the scale view position and size are set to
      // NaN and scrolled, so the axis shows the whole fixed range rather than a zoomed window.
      ChartArea.AxisX.Minimum = Api.Plotting.ChartExtensions.TrimValueToPlotLimits(dataMin);
      ChartArea.AxisX.Maximum = Api.Plotting.ChartExtensions.TrimValueToPlotLimits(dataMax);
      ChartArea.AxisX.ScaleView.Position = double.NaN;
      ChartArea.AxisX.ScaleView.Size = double.NaN;
      ChartArea.AxisX.ScaleView.Scroll(double.NaN);
    }

    protected override double CalculateXMin()
    {
      // A null or empty list gives 0; otherwise the earliest StartingPoint wins, e.g. items
      // starting at 2.5 and 1.0 give 1.0.
      if (m_dataItems == null || m_dataItems.Count == 0)
      {
        return 0;
      }

      return m_dataItems.Min(x => x.StartingPoint);
    }

    protected override void ChartPostPaint(object sender, ChartPaintEventArgs e)
    {
      ChartGraphics chartGraphics = e.ChartGraphics;

      base.ChartPostPaint(sender, e);

      // The base paints first, so the cursor is drawn over it using border points taken from this
      // paint's graphics.
      m_cursor.SetChartBorderPoints(chartGraphics);
      m_cursor.Invalidate(chartGraphics);
    }

    protected override void Deserialize(DeserializeArgument argument)
    {
      // A file that does not exist is ignored without any message.
      if (m_fileSystem.File.Exists(argument.Filename))
      {
        DeserializePlot(argument.Filename);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      // The cursor is disposed before the base; the menu item and model handlers are released
      // after it.
      if (m_cursor != null)
      {
        m_cursor.Dispose();
        m_cursor = null;
      }

      base.Dispose(disposing);

      if (m_clearMenuItem != null)
      {
        m_clearMenuItem.Click -= HandleClearPlotMenuItemClick;
        m_clearMenuItem.Dispose();
        m_clearMenuItem = null;
      }

      if (Model != null)
      {
        Model.PropertiesChanged -= Model_PropertiesChanged;
        Model.PropertyChanged -= m_controller_PropertyChanged;
        Model.ModelConfigured -= Model_ModelConfigured;
        Model.SynchronizationChanged -= ViewModel_SynchronizationChanged;
        Model.Signals.CollectionChanged -= ViewModel_Signals_CollectionChanged;
      }
    }

    protected override string GetDefaultLabelStyleFormat()
    {
      return DataLoggerConstants.DefaultPlotLabelFormat;
    }

    /// <summary>
    /// Both the default and the current label format return the same constant, so labels always use
    /// that format.
    /// </summary>
    protected override string GetLabelStyleFormat()
    {
      return DataLoggerConstants.DefaultPlotLabelFormat;
    }

    protected override void Serialize(SerializeArgument argument)
    {
      SerializeTo(argument.Filename);
    }

    protected override void SwitchPlotControler()
    {
      // Hiding the controller also hides the legend and shows the PinOff image; showing reverses
      // both and re-centres the controller.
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

    protected override void UpdatePlotControlerLocation()
    {
      if (IsDisposed)
      {
        return;
      }

      if (m_controller == null || m_controller.IsDisposed)
      {
        return;
      }

      // Centres the controller horizontally, 4 pixels above the bottom edge; e.g. a 600 by 400
      // plot with the 180 by 23 controller gives location (210, 373).
      int xLocation = Width / 2 - m_controller.Width / 2;
      m_controller.Location = new Point(xLocation, Height - m_controller.Height - 4);
    }

    private void HandleClearMenuItemClick(object sender, EventArgs e)
    {
      try
      {
        // The wait cursor is reset in finally so a throwing model call does not leave it showing;
        // the other controller handlers below follow the same pattern.
        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

        Model.Clear();
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = Cursors.Default;
      }
    }

    private void HandleCommentsMenuItemClick(object sender, EventArgs e)
    {
      // The dialog starts with the current comments; Comments changes and CommentsChanged fires
      // only on OK with different text.
      CommentsDialog.Comments = Comments;
      if (CommentsDialog.ShowDialog() != DialogResult.OK)
      {
        return;
      }

      string comments = CommentsDialog.Comments;
      if (Comments != comments)
      {
        Comments = comments;
        OnCommentsChanged(EventArgs.Empty);
      }
    }

    private void HandleConfigureMenuItemClick(object sender, EventArgs e)
    {
      try
      {
        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

        Model.Configure();
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = Cursors.Default;
      }
    }

    private void HandleStartMenuItemClick(object sender, EventArgs e)
    {
      try
      {
        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

        Model.Start();
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = Cursors.Default;
      }
    }

    private void HandleStopMenuItemClick(object sender, EventArgs e)
    {
      try
      {
        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

        Model.Stop();
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = Cursors.Default;
      }
    }

    private void HandleTriggerMenuItemClick(object sender, EventArgs e)
    {
      try
      {
        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

        Model.Trigger();
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = Cursors.Default;
      }
    }

    private void HandleUploadMenuItemClick(object sender, EventArgs e)
    {
      try
      {
        System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

        Model.Upload();
      }
      finally
      {
        System.Windows.Forms.Cursor.Current = Cursors.Default;
      }
    }

    private LiveDataItem GetDataItem(string dataBinding)
    {
      // Lookups hold m_syncRoot and consider only LiveDataItem entries; if several share the
      // binding, the first one is returned.
      lock (m_syncRoot)
      {
        return m_dataItems.OfType<LiveDataItem>().FirstOrDefault(x => x.DataBinding == dataBinding);
      }
    }

    private LiveDataItem GetDataItemByName(string name)
    {
      lock (m_syncRoot)
      {
        return m_dataItems.OfType<LiveDataItem>().FirstOrDefault(x => x.DisplayName == name);
      }
    }

    private void ClearDataLoggerPlotControls()
    {
      m_cursor.CursorEnabled = false;
      // Requests a repaint of the chart with the cursor turned off.
      Chart.Invalidate();
    }

    private void HandleClearPlotMenuItemClick(object sender, EventArgs e)
    {
      // Clears through the base Clear, then reports the change as made by the user.
      Clear();
      OnViewChangedByUser();
    }

    private void UpdateDataLoggerControllerImageStatus()
    {
      // The status event is raised on the calling thread, while the controller reposition goes
      // through InvokeOnGui.
      EventsExtensions.Raise(StatusChanged, this, Model.GetControllerStatus());
      FormsExtensions.InvokeOnGui(this, UpdatePlotControlerLocation);
    }

    private void DeserializeDataFile(Func<PlotDeserializationResult> deserialize, bool configure)
    {
      // The whole plot is cleared before reading, so an empty result leaves a blank plot.
      ClearWholePlot();

      var plotDeserializationResult = deserialize();
      // An empty result resets the title, clears the comments, sets the stamp to today and stops
      // here, after a status refresh.
      if (plotDeserializationResult == PlotDeserializationResult.Empty)
      {
        FormsExtensions.InvokeOnGui(this, () => SetTitle(DataLoggerConstants.PlotTitle));
        Comments = string.Empty;
        Stamp = DateTime.Today;
        UpdateDataLoggerControllerImageStatus();
        return;
      }
      // true hands the whole result to the model; false, used for Model.PlotData after a
      // non-online configuration, adds the items directly so reloading the model's own data does
      // not configure it again.
      if (configure)
      {
        Model.ConfigureViewModel(plotDeserializationResult);
      }
      else if (plotDeserializationResult.Items != null)
      {
        FormsExtensions.InvokeOnGui(this, () => AddRangeDataItems(plotDeserializationResult.Items));
      }

      // Metadata, when present, sets title, comments, stamp and, if saved, the horizontal and
      // vertical view limits.
      if (plotDeserializationResult.MetaData != null)
      {
        FormsExtensions.InvokeOnGui(this, () => SetTitle(plotDeserializationResult.MetaData.Title));
        Comments = plotDeserializationResult.MetaData.Comments;
        Stamp = plotDeserializationResult.MetaData.Stamp;
        if (plotDeserializationResult.MetaData.VieportSettings != null)
        {
          FormsExtensions.InvokeOnGui(this, () =>
          {
            var vieportSettings = plotDeserializationResult.MetaData.VieportSettings;
            ApplyHorizontalPlotView(vieportSettings.ViewXMin, vieportSettings.ViewXMax);
            ApplyVerticalPlotView(vieportSettings.ViewYMin, vieportSettings.ViewYMax);
          });
        }
      }

      // The cursor state is refreshed last so it sees the items just loaded.
      FormsExtensions.InvokeOnGui(this, UpdateCursorState);
      UpdateDataLoggerControllerImageStatus();
    }

    private void PosiotionPlotController()
    {
      // Enables the cursor and moves its indicator to x = 0.
      m_cursor.CursorEnabled = true;
      m_cursor.IndicatorAxisXPosition = 0.0;
      Chart.Invalidate();
    }

    private void ViewModel_Signals_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // A disposed control drops the event instead of posting it.
      if (IsDisposed)
      {
        return;
      }

      // Events raised off the GUI thread re-post this handler with BeginInvoke and return, so the
      // switch below only runs on the GUI thread.
      if (InvokeRequired)
      {
        BeginInvoke(new Action(() => ViewModel_Signals_CollectionChanged(sender, e)));
        return;
      }

      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          // Added entries go through AddDataItem, so entries that are not LiveDataItem and address
          // duplicates are skipped.
          foreach (var item in e.NewItems)
          {
            var dataItem = item as LiveDataItem;
            if (dataItem != null)
            {
              AddDataItem(dataItem);
            }
          }
          break;
        case NotifyCollectionChangedAction.Remove:
          foreach (var item in e.OldItems)
          {
            var signal = item as LiveDataItem;
            if (signal == null)
            {
              continue;
            }

            // Removal matches by display name first and falls back to the data binding.
            var dataItem = GetDataItemByName(signal.DisplayName) ?? GetDataItem(signal.DataBinding);
            if (dataItem != null)
            {
              RemoveDataItem(dataItem);
            }
          }
          break;
        case NotifyCollectionChangedAction.Replace:
          {
            // Only index pairs present in both lists are handled; e.g. 3 old and 2 new items
            // update indices 0 and 1 and ignore the third old item.
            int minIndex = Math.Min(e.OldItems.Count, e.NewItems.Count);

            for (int i = 0; i < minIndex; i++)
            {
              var oldDataItem = e.OldItems[i] as LiveDataItem;
              if (oldDataItem == null)
              {
                continue;
              }

              var newDataItem = e.NewItems[i] as LiveDataItem;
              if (newDataItem == null)
              {
                continue;
              }

              var dataItem = GetDataItemByName(oldDataItem.DisplayName);
              if (dataItem == null)
              {
                continue;
              }

              // The plot item is updated in place; the translated name is reset before, and texts
              // are refreshed after, the binding and address change.
              dataItem.DisplayName = newDataItem.DisplayName;
              dataItem.ResetTranslatedDisplayName();
              dataItem.DataBinding = newDataItem.DataBinding;
              dataItem.ParameterAddress = newDataItem.ParameterAddress;
              dataItem.RefreshTranslatedTexts();
              // Raised once per updated pair, with the original collection arguments.
              OnDataItemsCollectionChanged(e);
            }
            break;
          }
        case NotifyCollectionChangedAction.Reset:
          // A reset of the signal collection empties the whole plot.
          ClearWholePlot();
          break;
      }
    }

    private void m_controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only synchronization and state changes refresh the controller status here.
      if (e.PropertyName == DataLoggerModelConstants.PropertyNameIsSynchronized
        || e.PropertyName == DataLoggerModelConstants.PropertyNameState)
      {
        UpdateDataLoggerControllerImageStatus();
      }
    }

    private void Model_ModelConfigured(object sender, ModelConfiguredEventArgs e)
    {
      // Online configuration skips the reload; other modes load Model.PlotData with configure
      // false.
      if (e.Mode != ModelConfiguredEventArgs.ConfiguredMode.Online)
      {
        DeserializeDataFile(() => Model.PlotData, false);
      }
    }

    private void Model_PropertiesChanged(object sender, DataloggerChangedEventArgs e)
    {
      // Any of these seven property names refreshes the controller status; other names are
      // ignored.
      if ((e.PropertyName == DataLoggerModelConstants.PropertyNameIsSynchronized) ||
        (e.PropertyName == DataLoggerModelConstants.PropertyNameState) ||
        (e.PropertyName == DataLoggerModelConstants.PropertyNamePlotData) ||
        (e.PropertyName == DataLoggerModelConstants.PropertyNameSignalViewModel) ||
        (e.PropertyName == DataLoggerModelConstants.PropertyNameSamples) ||
        (e.PropertyName == DataLoggerModelConstants.PropertyNameIsConfigured) ||
        (e.PropertyName == DataLoggerModelConstants.PropertyNameTriggerState))
      {
        UpdateDataLoggerControllerImageStatus();
      }
    }

    private void UpdateCursorState()
    {
      // With data the cursor is shown at x = 0; without it the cursor is hidden.
      if (HasAnyData)
      {
        PosiotionPlotController();
      }
      else
      {
        ClearDataLoggerPlotControls();
      }
    }

    private void ViewModel_SynchronizationChanged(object sender, EventArgs e)
    {
      UpdateDataLoggerControllerImageStatus();
    }

    /// <summary>
    /// Wires each controller button to its handler, then brings the switch button and controller to
    /// the front, the controller on top since it is moved to index 0 last.
    /// </summary>
    private void InitializeComponent()
    {
      m_controller = new DataLoggerController();
      SuspendLayout();
      // 
      // m_controller
      // 
      m_controller.Location = new Point(169, 289);
      m_controller.Name = nameof(m_controller);
      m_controller.Size = new Size(180, 23);
      m_controller.TabIndex = 7;
      m_controller.ClearClick += HandleClearMenuItemClick;
      m_controller.CommentsClick += HandleCommentsMenuItemClick;
      m_controller.ConfigureClick += HandleConfigureMenuItemClick;
      m_controller.StartClick += HandleStartMenuItemClick;
      m_controller.StopClick += HandleStopMenuItemClick;
      m_controller.TriggerClick += HandleTriggerMenuItemClick;
      m_controller.UploadClick += HandleUploadMenuItemClick;
      // 
      // DataLoggerPlot
      // 
      Controls.Add(m_controller);
      Name = nameof(DataLoggerPlot);
      Controls.SetChildIndex(btnControlSwitch, 0);
      Controls.SetChildIndex(m_controller, 0);
      ResumeLayout(false);
    }
  }
}
