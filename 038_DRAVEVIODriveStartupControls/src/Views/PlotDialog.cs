/*
 * Shows a DeviceSignalsPlot (z35EROpSrK) in a dialog with a collapsible legend and a mask panel
 * that can cover the form with a message and a progress image. The constructor builds the plot,
 * lays out the controls, connects the plot to its legend, creates a PlotDialogPresenter and
 * subscribes to language and connectivity events. Initialize must be called next: it sets up the
 * data file path and the measurements that the load and save methods depend on. Loading and saving
 * hand the single DataFile to the plot's serialization methods. Connectivity changes, disconnects,
 * reload requests and mouse activation each update or stop plot monitoring on the GUI thread, and
 * Dispose removes the subscriptions and disposes the owned objects.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO.Abstractions;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
  public partial class PlotDialog : DRAVEVIO.DriveStartup.Forms.ScalableForm, IPlotDialogView, IMaskControl, IComponentTextInitialization
  {
    /// <summary>
    /// Win32 message sent when a user clicks an inactive window. WndProc uses it to re-check the
    /// plot controller state each time the dialog is activated by mouse.
    /// </summary>
    private const int WM_MOUSEACTIVATE = 0x21;

    private ApplicationLanguageChangedEvent applicationLanguageChangedEvent;
    private DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent;
    private readonly IDeviceConnectivityService deviceConnectivityService;
    private readonly IDriveConnectivityService driveConnectivityService;
    private readonly IDSLoggerManager loggerManager;
    private readonly IParametersSelector parametersSelector;
    private IMonitorModuleInstance monitorModuleInstance;
    private IUIService uiService;
    /// <summary>
    /// Number given to Initialize. A value of 0 gives the plain translated title; any other value
    /// is formatted into the title.
    /// </summary>
    private int index;
    private SignalsPlotPathProvider pathProvider;
    private SignalsPlotMeasurements measurements;
    private PlotDialogPresenter presenter;
    /// <summary>
    /// Main data file path from the path provider. It stays null until Initialize runs, so load or
    /// save calls made earlier pass null as the file name.
    /// </summary>
    private string dataFile;
    private IContainer components;
    private DRAVEVIO.DriveStartup.Forms.Panel maskPanel;
    private Label maskLabel;
    private SplitContainer splitContainer;
    private SignalsPlotLegend plotLegend;
    private DRAVEVIO.DriveStartup.Forms.Panel sidePanel;
    private DRAVEVIO.DriveStartup.Forms.Button toggleLegendButton;
    private DRAVEVIO.DriveStartup.Forms.VerticalLabel legendLabel;
    private PictureBox progressPictureBox;
    /// <summary>
    /// The constructor creates this before InitializeComponent because the layout code adds it to
    /// the split container's first panel.
    /// </summary>
    private DeviceSignalsPlot z35EROpSrK;

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // When called with disposing false, only the base call runs; everything below touches
      // managed objects.
      if (!disposing)
        return;
      // Detaches the language, mask layout and connectivity handlers so the event aggregator and
      // the services stop calling into this form.
      UnsubscribeEvents();
      applicationLanguageChangedEvent = null;
      driveDefaultLanguageChangedEvent = null;
      progressPictureBox = null;
      maskLabel = null;
      if (components != null)
      {
        components.Dispose();
        components = null;
      }
      if (measurements != null)
      {
        measurements.Dispose();
        measurements = null;
      }
      if (plotLegend != null)
      {
        plotLegend.Dispose();
        plotLegend = null;
      }
      if (z35EROpSrK != null)
      {
        z35EROpSrK.Dispose();
        z35EROpSrK = null;
      }
      // The UI service comes from the constructor but is disposed here, so the dialog treats it as
      // its own.
      if (uiService != null)
      {
        uiService.Dispose();
        uiService = null;
      }
    }

    public PlotDialog(IDeviceConnectivityService deviceConnectivityService, IParametersSelector parametersSelector, IUIService uiService, IAddSignalManager addSignalManager, IFileSystem fileSystem, ISignalsPlotSubscriptionManager plotSubscriptionManager, IMemoryInterruptManager memoryInterruptManager, IPlotSerializationManager plotSerializationManager, IDriveConnectivityService driveConnectivityService, ApplicationLanguageChangedEvent applicationLanguageChangedEvent, DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent, IMemoryUtils memoryUtils, IMonitorModuleInstance monitorModuleInstance, IDSLoggerManager loggerManager)
    {
      this.loggerManager = loggerManager;
      this.uiService = uiService;
      this.monitorModuleInstance = monitorModuleInstance;
      this.applicationLanguageChangedEvent = applicationLanguageChangedEvent;
      this.driveDefaultLanguageChangedEvent = driveDefaultLanguageChangedEvent;
      this.deviceConnectivityService = deviceConnectivityService;
      this.parametersSelector = parametersSelector;
      this.driveConnectivityService = driveConnectivityService;
      // A reload request releases the plot subscription and then pauses monitoring on the GUI
      // thread. The IsDisposed check ignores requests that arrive after the dialog is closed.
      this.driveConnectivityService.ReloadSubscriptionRequestObservable.Subscribe(e =>
      {
        if (IsDisposed)
          return;
        if (plotSubscriptionManager != null)
        {
          plotSubscriptionManager.ReleaseSubscribtion();
        }
        this.InvokeOnGui(new Action(PauseMonitoring));
      });
      z35EROpSrK = new DeviceSignalsPlot(addSignalManager, fileSystem, plotSubscriptionManager, uiService, deviceConnectivityService, memoryInterruptManager, plotSerializationManager, memoryUtils, loggerManager);
      InitializeComponent();
      // The order matters. InitializePlot needs plotLegend, which InitializeComponent creates.
      // InitializeComponentText needs legendLabel and the presenter. Events are subscribed last,
      // so handlers only run on a fully built form.
      InitializePlot();
      Presenter = new PlotDialogPresenter(this, uiService);
      InitializeComponentText();
      SubscribeEvents();
    }

    private void PauseMonitoring()
    {
      if (z35EROpSrK == null)
        return;
      if (!z35EROpSrK.MonitoringEnabled)
        return;
      // FakeMonitoringPause is set before MonitoringEnabled is switched off. DisableMonitoring
      // switches monitoring off without setting this flag.
      z35EROpSrK.FakeMonitoringPause = true;
      z35EROpSrK.MonitoringEnabled = false;
    }

    private void OnMaskLayoutChanged(object sender, EventArgs e)
    {
      using (Graphics graphics = CreateGraphics())
      {
        // Puts the progress image left of the centred text with a 10 pixel gap. Example: a 400
        // pixel wide panel, 120 pixel wide text and the 32 pixel image give x = 200 - 60 - 32 - 10
        // = 98.
        SizeF textSize = graphics.MeasureString(maskLabel.Text, maskLabel.Font, maskPanel.Width);
        int x = (int)(maskPanel.Width / 2 - textSize.Width / 2f - progressPictureBox.Width - 10f);
        // Centres the image vertically. Example: a 300 pixel tall panel gives y = 150 - 16 = 134.
        int y = maskPanel.Height / 2 - progressPictureBox.Height / 2;
        progressPictureBox.Location = new Point(x, y);
      }
    }

    private void OnDriveDefaultLanguageChanged(DriveLanguageChangedEventArgument argument)
    {
      if (IsDisposed)
        return;
      // A drive language change only refreshes the plot's translated texts. The form's own texts
      // stay unchanged.
      z35EROpSrK.RefreshTranslatedTexts();
    }

    private void OnApplicationLanguageChanged(ApplicationLanguageChangedEventArgument argument)
    {
      InitializeComponentText();
      // Re-applies texts to each sub control returned by GetAllSubControls that implements
      // IComponentTextInitialization.
      foreach (Control control in this.GetAllSubControls<IComponentTextInitialization>())
      {
        ((IComponentTextInitialization)control).InitializeComponentText();
      }
    }

    public virtual bool IsDataUnloading => z35EROpSrK.IsUnLoadingData;

    public virtual bool IsLoadingData => z35EROpSrK.IsLoadingData;

    public virtual PlotDialogPresenter Presenter
    {
      get
      {
        return presenter;
      }
      private set
      {
        presenter = value;
      }
    }

    private string DataFile
    {
      get
      {
        return dataFile;
      }
      set
      {
        dataFile = value;
      }
    }

    public virtual void Clear()
    {
      z35EROpSrK.ClearWholePlot();
    }

    public virtual void Initialize(int index, string dataDirectoryPath, string plotIdentyfier)
    {
      // Validates both strings before any state changes.
      new { dataDirectoryPath, plotIdentyfier }.CheckNotNull();
      // Must be set before GetTitle, which reads index.
      this.index = index;
      Text = GetTitle();
      var fileSystem = new FileSystem();
      pathProvider = new SignalsPlotPathProvider(fileSystem, dataDirectoryPath, plotIdentyfier);
      // The directory is created before the measurements object starts using the path provider.
      pathProvider.EnsureDirectoryExists();
      DataFile = pathProvider.GetMainDataFile();
      // The measurements object receives the plot, the paths and this form as its view.
      measurements = new SignalsPlotMeasurements(z35EROpSrK, pathProvider, fileSystem, this);
      measurements.Initialize();
    }

    private string GetTitle()
    {
      // Example: index 0 gives the translated base title alone; index 3 gives format string 4314
      // filled with that title and 3.
      return index == 0 ? Translator.Translate(GetString(24080)) : string.Format(GetString(4314), Translator.Translate(GetString(24080)), index);
    }

    public virtual void InitializeComponentText()
    {
      // Ignores language events that arrive after disposal.
      if (IsDisposed)
        return;
      Text = GetTitle();
      z35EROpSrK.InitializeComponentText();
      legendLabel.Text = Translator.Translate(GetString(24106));
      // Language events can arrive before Initialize has created the measurements object, so this
      // null check is needed.
      if (measurements != null)
      {
        measurements.InitializeComponentText();
      }
    }

    public virtual void LoadDataAsync(Action<Exception> onError, Action completed)
    {
      // Reads from DataFile and reports failure or completion through the caller's callbacks.
      z35EROpSrK.DeserializeAsync(new DeserializeArgument { Filename = DataFile, OnError = onError, OnCompleted = completed });
    }

    public virtual void Mask(string message)
    {
      // Posted to the GUI thread so worker threads can call it. BringToFront lifts the mask above
      // the split container. Setting the text fires TextChanged, which runs OnMaskLayoutChanged
      // and repositions the progress image.
      this.BeginInvokeOnGui(a =>
      {
        maskPanel.BringToFront();
        maskLabel.Text = message;
        maskPanel.Visible = true;
      });
    }

    public virtual void Reload()
    {
      Presenter.Load();
    }

    public virtual void SaveData()
    {
      // Synchronous counterpart of SaveDataAsync, writing to the same DataFile.
      z35EROpSrK.SerializeTo(DataFile);
    }

    public virtual void SaveDataAsync(Action<Exception> onError, Action completed)
    {
      z35EROpSrK.SerializeAsync(new SerializeArgument { Filename = DataFile, OnError = onError, OnCompleted = completed });
    }

    public virtual void StopPlot()
    {
      // The check runs on the calling thread; the actual switch-off is posted to the GUI thread.
      if (z35EROpSrK.MonitoringEnabled)
      {
        this.BeginInvokeOnGui(new Action(DisableMonitoring));
      }
    }

    public virtual void UnMask()
    {
      maskPanel.BeginInvokeOnGui(panel =>
      {
        panel.Visible = false;
      });
    }

    public virtual void WaitUntilDataIsSaved()
    {
      // Returns at once when the plot has no read-only data items. Otherwise it pumps the message
      // loop every 100 ms until IsDataUnloading becomes false. This blocks the caller but keeps
      // the GUI responsive.
      if (!z35EROpSrK.ReadOnlyDataItems.Any())
        return;
      while (IsDataUnloading)
      {
        Application.DoEvents();
        Thread.Sleep(100);
      }
    }

    protected override void WndProc(ref Message m)
    {
      // The update is only posted while both the form and the plot are alive. base.WndProc always
      // runs, so activation itself is never blocked.
      if (m.Msg == WM_MOUSEACTIVATE && !IsDisposed && z35EROpSrK != null && !z35EROpSrK.IsDisposed)
      {
        z35EROpSrK.BeginInvokeOnGui<SignalsPlot>(UpdateControlerEnabled);
      }
      base.WndProc(ref m);
    }

    private void OnConnectionStatusChanged(object sender, EventArgs e)
    {
      if (IsDisposed)
        return;
      // Runs synchronously on the GUI thread, re-applying the controller rule and restoring the
      // plot.
      z35EROpSrK.InvokeOnGui<SignalsPlot>(RefreshPlot);
    }

    private void InitializePlot()
    {
      plotLegend.LoggerManager = loggerManager;
      plotLegend.DisconnectAll();
      plotLegend.Connect(z35EROpSrK, loggerManager);
      z35EROpSrK.Initialize(parametersSelector);
      // The controller is enabled only while a device is connected and no monitor run is active.
      // UpdateControlerEnabled and RefreshPlot apply the same rule.
      z35EROpSrK.ControlerEnabled = deviceConnectivityService.IsConnectedToDevice && !monitorModuleInstance.IsMonitorRunning;
      // Removing each handler before adding it keeps it attached once, even if InitializePlot runs
      // again.
      deviceConnectivityService.ConnectionStatusChanged -= OnConnectionStatusChanged;
      deviceConnectivityService.ConnectionStatusChanged += OnConnectionStatusChanged;
      deviceConnectivityService.Disconnecting -= OnDisconnecting;
      deviceConnectivityService.Disconnecting += OnDisconnecting;
    }

    private void OnDisconnecting(object sender, EventArgs e)
    {
      StopPlot();
    }

    private void OnToggleLegendButtonClick(object sender, EventArgs e)
    {
      ToggleLegend();
    }

    private void ToggleLegend()
    {
      splitContainer.Panel2Collapsed = !splitContainer.Panel2Collapsed;
      // Initially shows GetString(18900), set in InitializeComponent while the legend is expanded.
      // It switches to 18906 when the legend panel collapses.
      toggleLegendButton.Text = splitContainer.Panel2Collapsed ? GetString(18906) : GetString(18900);
    }

    private void SubscribeEvents()
    {
      if (progressPictureBox != null)
      {
        progressPictureBox.Resize += OnMaskLayoutChanged;
      }
      if (maskLabel != null)
      {
        maskLabel.TextChanged += OnMaskLayoutChanged;
      }
      if (applicationLanguageChangedEvent != null)
      {
        // The true argument keeps a strong reference to this subscriber, so UnsubscribeEvents is
        // needed to release it.
        applicationLanguageChangedEvent.Subscribe(OnApplicationLanguageChanged, ThreadOption.UIThread, true);
      }
      if (driveDefaultLanguageChangedEvent != null)
      {
        driveDefaultLanguageChangedEvent.Subscribe(OnDriveDefaultLanguageChanged, ThreadOption.UIThread, true);
      }
    }

    private void UnsubscribeEvents()
    {
      if (applicationLanguageChangedEvent != null)
      {
        applicationLanguageChangedEvent.Unsubscribe(OnApplicationLanguageChanged);
      }
      if (driveDefaultLanguageChangedEvent != null)
      {
        driveDefaultLanguageChangedEvent.Unsubscribe(OnDriveDefaultLanguageChanged);
      }
      if (progressPictureBox != null)
      {
        progressPictureBox.Resize -= OnMaskLayoutChanged;
      }
      if (maskLabel != null)
      {
        maskLabel.TextChanged -= OnMaskLayoutChanged;
      }
      // These handlers are removed without a null check because deviceConnectivityService is
      // readonly and set in the constructor.
      deviceConnectivityService.ConnectionStatusChanged -= OnConnectionStatusChanged;
      deviceConnectivityService.Disconnecting -= OnDisconnecting;
    }

    /// <summary>
    /// Builds a left split panel holding the plot and a side strip (vertical legend label and
    /// toggle button), with the legend in the right panel. The mask panel is created hidden and
    /// added to Controls after the split container.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PlotDialog));
      components = new Container();
      splitContainer = new SplitContainer();
      sidePanel = new DRAVEVIO.DriveStartup.Forms.Panel();
      legendLabel = new DRAVEVIO.DriveStartup.Forms.VerticalLabel();
      toggleLegendButton = new DRAVEVIO.DriveStartup.Forms.Button();
      plotLegend = new SignalsPlotLegend();
      splitContainer.Panel1.SuspendLayout();
      splitContainer.Panel2.SuspendLayout();
      splitContainer.SuspendLayout();
      sidePanel.SuspendLayout();
      SuspendLayout();
      splitContainer.Dock = DockStyle.Fill;
      splitContainer.Location = new Point(0, 0);
      splitContainer.Name = GetString(1842);
      splitContainer.Panel1.Controls.Add(z35EROpSrK);
      splitContainer.Panel1.Controls.Add(sidePanel);
      splitContainer.Panel1MinSize = 100;
      splitContainer.Panel2.Controls.Add(plotLegend);
      splitContainer.Panel2MinSize = 10;
      splitContainer.Size = new Size(763, 372);
      splitContainer.SplitterDistance = 414;
      splitContainer.SplitterWidth = 6;
      splitContainer.TabIndex = 0;
      sidePanel.Controls.Add(legendLabel);
      sidePanel.Controls.Add(toggleLegendButton);
      sidePanel.Dock = DockStyle.Right;
      sidePanel.Location = new Point(383, 0);
      sidePanel.Name = GetString(1284);
      sidePanel.Size = new Size(31, 372);
      sidePanel.TabIndex = 1;
      legendLabel.BackColor = SystemColors.ControlDarkDark;
      legendLabel.BackgroundImage = (Image)resources.GetObject(GetString(19070));
      legendLabel.Dock = DockStyle.Fill;
      legendLabel.ForeColor = Color.White;
      legendLabel.Location = new Point(0, 0);
      legendLabel.Name = GetString(19140);
      legendLabel.Size = new Size(31, 344);
      legendLabel.TabIndex = 1;
      toggleLegendButton.Dock = DockStyle.Bottom;
      toggleLegendButton.FlatStyle = FlatStyle.Flat;
      toggleLegendButton.Location = new Point(0, 344);
      toggleLegendButton.Name = GetString(19178);
      toggleLegendButton.Size = new Size(31, 28);
      toggleLegendButton.TabIndex = 0;
      toggleLegendButton.Text = GetString(18900);
      toggleLegendButton.UseVisualStyleBackColor = true;
      toggleLegendButton.Click += OnToggleLegendButtonClick;
      PlotExtensions.SetBufferSize(z35EROpSrK, 0);
      z35EROpSrK.ControlerEnabled = true;
      z35EROpSrK.ControlSwitchVisible = true;
      z35EROpSrK.DisplayControler = true;
      z35EROpSrK.Dock = DockStyle.Fill;
      z35EROpSrK.Location = new Point(0, 0);
      z35EROpSrK.MonitoringEnabled = false;
      z35EROpSrK.Name = GetString(18912);
      new Palette().Add(Color.Black);
      new Palette().Add(Color.Red);
      new Palette().Add(Color.Blue);
      new Palette().Add(Color.Magenta);
      new Palette().Add(Color.FromArgb(0, 198, 0));
      new Palette().Add(Color.FromArgb(0, 198, 198));
      new Palette().Add(Color.Yellow);
      new Palette().Add(Color.FromArgb(119, 0, 255));
      new Palette().Add(Color.FromArgb(132, 0, 0));
      new Palette().Add(Color.FromArgb(255, 128, 0));
      z35EROpSrK.SamplingInterval = 0;
      z35EROpSrK.Size = new Size(383, 372);
      z35EROpSrK.Stamp = new DateTime(0L);
      z35EROpSrK.StartButtonVisible = true;
      z35EROpSrK.TabIndex = 0;
      z35EROpSrK.Title = GetString(24138);
      z35EROpSrK.XAxisLength = 10000;
      plotLegend.Dock = DockStyle.Fill;
      plotLegend.Location = new Point(0, 0);
      plotLegend.Name = GetString(19330);
      plotLegend.Size = new Size(343, 372);
      plotLegend.TabIndex = 0;
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(763, 372);
      Controls.Add(splitContainer);
      Name = GetString(24168);
      Text = GetString(24192);
      splitContainer.Panel1.ResumeLayout(false);
      splitContainer.Panel2.ResumeLayout(false);
      splitContainer.ResumeLayout(false);
      sidePanel.ResumeLayout(false);
      maskPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
      maskPanel.BackColor = SystemColors.Control;
      maskPanel.ForeColor = Color.Black;
      maskPanel.Dock = DockStyle.Fill;
      maskPanel.Visible = false;
      progressPictureBox = new DRAVEVIO.DriveStartup.Forms.PictureBox();
      progressPictureBox.Anchor = AnchorStyles.None;
      progressPictureBox.Image = Properties.Resources.ProgressBig;
      progressPictureBox.Name = GetString(1780);
      progressPictureBox.Size = new Size(32, 32);
      progressPictureBox.TabIndex = 0;
      progressPictureBox.TabStop = false;
      progressPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
      maskPanel.Controls.Add(progressPictureBox);
      maskLabel = new Label();
      maskPanel.Controls.Add(maskLabel);
      maskLabel.Dock = DockStyle.Fill;
      maskLabel.TextAlign = ContentAlignment.MiddleCenter;
      maskLabel.Padding = new Padding(10, 10, 10, 10);
      Controls.Add(maskPanel);
      ResumeLayout(false);
    }

    /// <summary>
    /// Unlike PauseMonitoring, this leaves FakeMonitoringPause untouched.
    /// </summary>
    private void DisableMonitoring()
    {
      z35EROpSrK.MonitoringEnabled = false;
    }

    private void UpdateControlerEnabled(SignalsPlot plot)
    {
      // This call is posted from WndProc, so the plot or the services may be gone by the time it
      // runs.
      if (plot == null || plot.IsDisposed)
        return;
      if (deviceConnectivityService == null || monitorModuleInstance == null)
        return;
      plot.ControlerEnabled = deviceConnectivityService.IsConnectedToDevice && !monitorModuleInstance.IsMonitorRunning;
    }

    private void RefreshPlot(SignalsPlot plot)
    {
      // Re-applies the connection and monitor rule, refreshes the translated texts, then restores
      // the plot.
      plot.ControlerEnabled = deviceConnectivityService.IsConnectedToDevice && !monitorModuleInstance.IsMonitorRunning;
      plot.RefreshTranslatedTexts();
      plot.RestorePlot();
    }

    /// <summary>
    /// Resolves the numeric ids used for this form's titles, control names and fixed texts.
    /// </summary>
    private static string GetString(int id)
    {
      return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
    }
  }
}
