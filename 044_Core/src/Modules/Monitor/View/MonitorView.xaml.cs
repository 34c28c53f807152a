using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.UserControls.Dialogs;
using Core.Utils;
using MonCtrlLib;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Lib.Localization;


namespace Core.Modules.Monitor.View
{
  /// <summary>
  /// Interaction logic for MonitorView.xaml
  /// </summary>
  public partial class MonitorView : IView
  {
    // Local variables
    private IEventAggregator EventAgg;

    /// <summary>
    /// The monitor control
    /// </summary>
    private readonly MonitorControl monitorControl;

    // Localization provider
    private readonly ILocalizationProvider loc;

    // Drive server
    private IServer driveServer;

    // Dependency injection
    private IUnityContainer unityContainer;

    /// <summary>
    /// Gets the monitor instance.
    /// </summary>
    /// <value>The monitor instance.</value>
    public MonitorControl MonitorInstance { get => monitorControl;  }

    /// <summary>
    /// Last monitor event args
    /// </summary>
    private MonitorUpdatedEventArgs lastMonitorEventArgs;

    /// <summary>
    /// First initialization of the component. 
    /// Subscribe to the language changing event, and to the monitor updated event.
    /// </summary>
    public MonitorView(IEventAggregator e, IServer server, ICustomLogger logger,IUnityContainer unityContainer)
    {
      EventAgg = e;
      ModuleName = String.Empty;

      // InitializeComponent must run before FindResource and before windowFormHost is used, since
      // both the localization resource and the host element come from the XAML.
      InitializeComponent();

      driveServer = server;
      this.unityContainer = unityContainer;

     // Set up localization.
      loc = (LocalizationProvider)FindResource("ServiceLocator");
      // The provider is initialized with the aggregator before the LanguageChanging handler is
      // attached and before any translation is read below.
      loc.Initialize(EventAgg, this);
      loc.LanguageChanging += new EventHandler<LanguageChangedEventArgs>(LanguageChanging);

      // The monitor control is resolved from the container rather than constructed, so its own
      // dependencies are supplied by Unity; it becomes the Windows Forms child of the WPF host.
      monitorControl = this.unityContainer.Resolve<MonitorControl>();
      windowFormHost.Child = monitorControl;

      // Entry and Pro application modes map to their matching composer versions; every other
      // mode falls back to Demo.
      switch (FactoryInstanceContainer.ApplicationMode)
      {
        case DriveUserVersion.Entry:

          monitorControl.ComposerVersion = ComposerVersion.Entry;

          break;

        case DriveUserVersion.Pro:

          monitorControl.ComposerVersion = ComposerVersion.Pro;

          break;

        default:

          monitorControl.ComposerVersion = ComposerVersion.Demo;

          break;
      }

      // Only Demo and Offline connections start the control in offline mode; SetOnlineMode and
      // SetOfflineMode can change this later.
      monitorControl.IsDemoOrOffline = InstanceContainer.ConnectionOptions == ConnectionEnum.Demo || InstanceContainer.ConnectionOptions == ConnectionEnum.Offline;

      monitorControl.OPCServer = server;

      monitorControl.MonitorUpdated += MonitorInstance_MonitorUpdated; 
      // The control calls back into SelectDriveParameter when it needs the user to pick
      // parameters.
      monitorControl.LaunchDialog = SelectDriveParameter;
      monitorControl.Logger = logger;

      // Translations are applied once here because LanguageChanging only fires on later language
      // switches.
      Dictionary<string, string> translations = loc.GetTranslationItems("MON_Window_Title");

      // (re)apply translation to the monitor instance
      monitorControl.ChangeTranslations(translations);

      ActivityChanged += MonitorView_ActivityChanged;
    }

    /// <summary>
    /// On monitor parameter status updated event, update monitor title
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void MonitorInstance_MonitorUpdated(object sender, MonitorUpdatedEventArgs e)
    {
      string title = UpdateLocalizedMonitorTitle(e);      // Build monitor title

      // Send prepared status text to desired controls
      EventAgg.GetEvent<MonitorTitleUpdated>().Publish(title);
    }

    /// <summary>
    /// Build a localized title for the monitor module
    /// </summary>
    /// <param name="monitorArgs">The monitor arguments including the file paths</param>
    /// <returns></returns>
    string UpdateLocalizedMonitorTitle(MonitorUpdatedEventArgs monitorArgs)
    { 
      string title = string.Empty;
      //Cache last event args and update title on language change
      lastMonitorEventArgs = monitorArgs;
      switch (monitorArgs.Mode)
      {
        case MonitorMode.LoggerData :
          title = loc.GetTranslation("MON_File_StatusText_NoFile");
          break;

        case MonitorMode.OnLineData:
          title = loc.GetTranslation("MON_File_StatusText_Live");
          break;

        default:
          // Any mode other than LoggerData and OnLineData counts as file playback; with null FileNames the
          // title stays empty. Example: two files "C:\a\x.mon" and "D:\y.mon" give "<File text>:
          // x.mon, y.mon -".
          if (monitorArgs.FileNames != null)
          {
            title = loc.GetTranslation("MON_File_StatusText_File") + ": ";
            for (int i = 0; i < monitorArgs.FileNames.Count; i++)
            { 
              // The separator goes before every name except the first, so a single file gets no
              // comma and an empty list still yields the prefix and trailing " -".
              if (i > 0)
                title = title + ", ";
              title = title + Path.GetFileName(monitorArgs.FileNames[i]);
            }
            title = title + " -";
          }
        break;
      }
      return title;
    }

    #region edited
    public bool HasFocus { get; set; } = false;

    private void MonitorView_ActivityChanged(object sender, ContentActiveEventArgs e)
    {
    }
    #endregion edited


    /// <summary>
    /// On monitor active changed 
    /// </summary>
    public event EventHandler<ContentActiveEventArgs> ActivityChanged;

    /// <summary>
    /// the module name of the user control will be used from Monitor parameter viewer.
    /// </summary>
    public string ModuleName { get; set; }

    public bool IsActive { get; set; }
    public Func<object> ReconnectDataSource { get; set; }
    public UserControl ToUserControl()
    {
      return this;
    }

    public Func<object> Dispose { get; set; }
    /// <summary>
    /// No state is serialized: the getter always returns an empty string and assigned values are
    /// discarded.
    /// </summary>
    public string SerializedState
    {
      get { return string.Empty; }
      set { }
    }

    object IView.DataContext
    {
      get { return DataContext; }
      set { DataContext = value; }
    }

    /// <summary>
    /// Adds the parameters to the monitor
    /// </summary>
    /// <param name="parameters">The parameters.</param>
    public void AddParameters(List<ParameterBaseDTO> parameters)
    {
      MonitorInstance.AddParameters(parameters);
    }

    /// <summary>
    /// Paste operation to the framework menu item
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void miPaste_Click(object sender, RoutedEventArgs e)
    {
      // Clipboard data is keyed by the full type name of the list; anything else on the clipboard,
      // or data that does not cast back to the list, is ignored.
      if (Clipboard.ContainsData(typeof(List<ParameterBaseDTO>).FullName))
      {
        List<ParameterBaseDTO> list = Clipboard.GetData(typeof(List<ParameterBaseDTO>).FullName) as List<ParameterBaseDTO>;
        if (list != null)
          AddParameters(list);
      }
    }

    /// <summary>
    /// Opens a file - ONLY VIA MODULE TOOLBAR
    /// </summary>
    public void OpenFile()
    {
      monitorControl.OpenMonitorFile();
    }

    /// <summary>
    /// Sets the status to Online and connects
    /// </summary>
    public void SetOnlineMode()
    {
      monitorControl.IsDemoOrOffline = false;
    }

    /// <summary>
    ///  Sets the status to offline (reads open files only)
    /// </summary>
    public void SetOfflineMode()
    {
      monitorControl.IsDemoOrOffline = true;
    }

    /// <summary>
    /// Informs the monitor, that the list of drives has changed
    /// </summary>
    public void DrivesReconnected()
    {
      monitorControl.DrivesReconnected();
    }

    /// <summary>
    /// Locks the monitor against adding new parameter to the running monitor
    /// </summary>
    /// <param name="lockState">if set to <c>true</c> [lock state].</param>
    /// <returns></returns>
    public bool LockMonitor(bool lockState)
    {
      // A running monitor is never locked: the requested state is overridden to false while
      // IsMonitorRunning is true, so callers must read the returned value rather than assume their
      // request took effect.
      if (IsMonitorRunning)
        lockState = false;

      return monitorControl.LockMonitor(lockState);
    }

    /// <summary>
    /// Reads IDCOM data from a datalogger block
    /// </summary>
    /// <param name="sampleInterval_us">The sample interval in µs.</param>
    /// <param name="conf">The datalogger configuration data.</param>
    /// <param name="samplesets">The datalogger sample weightings (convert to float).</param>
    /// <param name="startTime">The start time of the trace.</param>
    /// <returns></returns>
    public bool ShowDataloggerData(UInt32 sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets, DateTime startTime)
    {
      return monitorControl.ShowDataloggerData(sampleInterval_us, ref conf, ref samplesets, startTime);
    }

    /// <summary>
    /// Initialises the monitor window. This method must be called before starting any operations with the monitor control. Data doesn't get stored anywhere if this method isn't called.
    /// </summary>
    public bool InitialiseMonitor()
    {
      //Initialise Monitor instance
      return monitorControl.InitialiseMonitor();
    }

    /// <summary>
    /// Tell us if the monitor is active
    /// </summary>
    public bool IsMonitorRunning
    {
      get
      {
         // idle and stopped are the only states treated as stopped; every other monitor state
         // counts as running.
         if (monitorControl.MonitorState == MonitorState.idle || monitorControl.MonitorState == MonitorState.stopped)
         {
           return false;
         }
         else
         {
           return true;
         }
       }
    }

    /// <summary>
    /// Stops the monitor
    /// </summary>
    public void StopMonitor()
    {
      monitorControl.StopMonitorExternal();
    }

    /// <summary>
    /// Changes the font used in the monitor
    /// </summary>
    /// <param name="fontsize">The fontsize.</param>
    public void ChangeFont(FontSizeEnum fontsize)
    {
      // The font size request is accepted but has no effect on the monitor.
      return;
    }

    /// <summary>
    /// (right now not in use)(function must be used in case of client application is closing) Monitor can call client function to check if monitor side save/exit operation is completed.
    /// </summary>
    /// <returns></returns>
    public bool CanClose()
    {
      return monitorControl.CanClose(); ;
    }

    /// <summary>
    /// (right now not in use)(function get called when client application is closing so that monitor can do the shutdown operation.)
    /// </summary>
    public void ShutDown()
    {
      monitorControl.ShutDown();
    }

    /// <summary>
    /// Gets / sets the pulling of measurement data
    /// </summary>
    public bool? PauseDataReading
    {
      // Returns null when there is no monitor control, which is why this property is nullable;
      // setting it without a control does nothing.
      get { return monitorControl?.PauseDataReading; }
      set { if (monitorControl != null) 
        { 
          monitorControl.PauseDataReading = value; 
        }
      }
    }

    /// <summary>
    /// On language changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="LanguageChangedEventArgs"/> instance containing the event data.</param>
    private void LanguageChanging(object sender, LanguageChangedEventArgs e)
    {
      Dictionary<string, string> translations = loc.GetTranslationItems("MON_Window_Title");
      monitorControl.ChangeTranslations(translations);
      if (lastMonitorEventArgs != null)
      {
        // The cached args are reused so the published title matches the last reported mode and
        // files in the new language.
        string title = UpdateLocalizedMonitorTitle(lastMonitorEventArgs);
        EventAgg.GetEvent<MonitorTitleUpdated>().Publish(title);
      }
    }
    #region Dragg&Drop

    /// <summary>
    /// Adds the parameter to the monitor view with drag and drop (via left button drag)
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
    private void monitorLayout_DragEnter(object sender, DragEventArgs e)
    {
      // Copy is allowed for any drag without the "dragdrop" format; a drag carrying that format is
      // only accepted when the sender is also the event source, otherwise the effect is left
      // unchanged.
      if (!e.Data.GetDataPresent("dragdrop"))
      {
        e.Effects = DragDropEffects.Copy;
      }
      else if (sender == e.Source)
      {
        e.Effects = DragDropEffects.Copy;
      }
    }

    /// <summary>
    /// Monitors the layout drop.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
    private void monitorLayout_Drop(object sender, DragEventArgs e)
    {
      // Drop uses the same full-type-name key as paste, so both paths feed AddParameters the same
      // list type.
      if (e.Data.GetDataPresent(typeof(List<ParameterBaseDTO>).FullName))
      {
        List<ParameterBaseDTO> list = e.Data.GetData(typeof(List<ParameterBaseDTO>).FullName) as List<ParameterBaseDTO>;
        if(list != null)
          AddParameters(list);
      }
    }

    #endregion Dragg&Drop
    #region selectionDialog

    /// <summary>
    /// Open the parameter selection dialog
    /// </summary>
    /// <param name="parameterBaseDtos"></param>
    /// <returns></returns>
    public List<ParameterBaseDTO> SelectDriveParameter(List<ParameterBaseDTO> parameterBaseDtos)
    {
      // A fresh selection view model is resolved on every call; bit selection is hidden and 32 and
      // true are passed through to the dialog together with the main window as owner.
      DriveParameterSelectionViewModel driveParameterSelectionViewModel = unityContainer.Resolve<DriveParameterSelectionViewModel>();

      driveParameterSelectionViewModel.BitSelectionVisibility = false;
      return driveParameterSelectionViewModel.ShowParameterSelectionDialog(Helpers.MainWindow, parameterBaseDtos, 32, true);
    }

    #endregion
    private void MonitorView_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
    {
      // Size changes of the WPF host are forwarded so the hosted Windows Forms control can adjust
      // to the new size.
      monitorControl.HostSizeChanged();
    }
  }
}
