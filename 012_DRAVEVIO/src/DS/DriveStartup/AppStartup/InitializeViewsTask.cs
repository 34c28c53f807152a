/*
 * Registers the application's docked views, dialogs and dialog factories with the view manager at
 * startup. Each registration gets a docking area, optional size, image and menu entry, and a
 * visibility predicate that reads the drive connectivity service, the project manager or the
 * current wizard step. Event handlers connect the plot and data-logger legends and the settings
 * grid to the components of the current step. The constructor hooks the shell's Closed event so
 * that all views close with the shell. Dispose unhooks that event, disposes the UI service and
 * clears every service reference. The script console and log browser are registered only when
 * admin mode is set.
 */
namespace DRAVEVIO.DS.DriveStartup.AppStartup
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;

  using DRAVEVIO.Bootstrap;
  using DRAVEVIO.DriveStartup.Components;
  using DRAVEVIO.DriveStartup.Configuration.ViewManager;
  using DRAVEVIO.DriveStartup.Controls;
  using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
  using DRAVEVIO.DriveStartup.Controls.DataLogger;
  using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
  using DRAVEVIO.DriveStartup.Controls.Parameters;
  using DRAVEVIO.DriveStartup.Controls.Ploting;
  using DRAVEVIO.DriveStartup.Controls.Views;
  using DRAVEVIO.DriveStartup.Controls.Views.MessageList;
  using DRAVEVIO.DriveStartup.Controls.Views.ParametersView;
  using DRAVEVIO.DriveStartup.Properties;
  using DRAVEVIO.DriveStartup.Services.Api.Device;
  using DRAVEVIO.DriveStartup.Services.Api.Drive;
  using DRAVEVIO.DriveStartup.StepDesigner.Controls.Forms;
  using DRAVEVIO.DriveStartup.Utils;
  using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
  using DRAVEVIO.DriveStartup.ViewManager;
  using DRAVEVIO.DriveStartup.WizardEngine;
  using DRAVEVIO.DriveStartup.WizardEngine.Api;
  using DRAVEVIO.DriveStartup.WizardEngine.Steps;
  using DRAVEVIO.WizardEngine.Api.ProjectManagement;

  using DriveStartupBase = DRAVEVIO.DriveStartup.DriveStartupShellBase;
  using ResourcesLib = DRAVEVIO.DriveStartup.ResourcesLib;
  using resources = DRAVEVIO.DriveStartup.Controls.Properties.Resources;

  /// <summary>
  ///   Create default views in the view manager.
  /// </summary>
  [ExecutionOrder(Order = 0)]
  public class InitializeViewsTask : IStartupTask, IDisposable
  {
    #region Fields

    /// <summary>
    /// Read by the ShowIf predicates of the drive-dependent views each time they are evaluated.
    /// </summary>
    private IDriveConnectivityService driveConnectivityService;

    /// <summary>
    /// Handed to the legends' Connect calls so connected plots and data loggers can log.
    /// </summary>
    private IDSLoggerManager log;

    /// <summary>
    /// Source of the current step for the legend handlers, the settings grid handler and the
    /// step-based predicates.
    /// </summary>
    private INavigationService navigationService;

    /// <summary>
    /// Read by the project-dependent predicates through its IsProjectPresent property.
    /// </summary>
    private IProjectManagementService projectManager;

    /// <summary>
    /// Supplies the menu items views are attached to, plus the Closed event. The constructor
    /// accepts null, but Execute dereferences its menu items.
    /// </summary>
    private DriveStartupBase shell;

    /// <summary>
    /// Handed to the data-logger settings grid when it is created; this task disposes it in
    /// Dispose.
    /// </summary>
    private IUIService uiService;

    /// <summary>
    /// Receives every registration made in Execute and closes all views when the shell closes.
    /// </summary>
    private IViewManager viewManager;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="InitializeViewsTask"/> class.
    /// </summary>
    /// <param name="driveConnectivityService">
    /// The drive connectivity service.
    /// </param>
    /// <param name="viewManager">
    /// The view manager.
    /// </param>
    /// <param name="projectManager">
    /// The project manager.
    /// </param>
    /// <param name="navigationService">
    /// The navigation service.
    /// </param>
    /// <param name="shell">
    /// The shell.
    /// </param>
    /// <param name="uiService">
    /// The user interface service.
    /// </param>
    /// <param name="loggerManager">The logger manager.</param>
    public InitializeViewsTask(
      IDriveConnectivityService driveConnectivityService, 
      IViewManager viewManager, 
      IProjectManagementService projectManager, 
      INavigationService navigationService, 
      DriveStartupBase shell, 
      IUIService uiService, 
      IDSLoggerManager loggerManager)
    {
      // save the parameters
      this.driveConnectivityService = driveConnectivityService;
      this.viewManager = viewManager;
      this.projectManager = projectManager;
      this.navigationService = navigationService;
      this.uiService = uiService;
      this.shell = shell;
      this.log = loggerManager;

      // subscribe to the shell closing event in order to close all the open views
      if (this.shell != null)
      {
        // The handler is removed in Dispose; while subscribed, the shell's event keeps this task
        // reachable.
        this.shell.Closed += this.ShellClosed;
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Is object disposed
    /// </summary>
    protected bool IsDisposed { get; private set; }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Dispose this instance
    /// </summary>
    public void Dispose()
    {
      // Repeat calls are ignored through the IsDisposed check in Dispose(bool).
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Initializes all views.
    /// </summary>
    public void Execute()
    {
      // Each fluent chain below collects the options for one registration and ends with Configure.
      this.viewManager.AddView<WizardStepsBrowser>()
        .SetWidth(320)
        .SetDocking(ViewArea.Top)
        .SetCannotHide()
        .ShowIf(() => true) //wizard step browser always visible in the studio 
        .Configure();

      // Visible only when a step is selected, the step is not destroyed and it holds at least one
      // DsPlot component; PlotsExistInStep checks them in that order.
      this.viewManager.AddView<SignalsPlotLegend>()
        .SetDocking(ViewArea.Top)
        .SetCannotHide()
        .ShowIf(() => PlotsExistInStep(this.navigationService))
        .AddEvents(new Events()
        {
          OnChange = a =>
          {
            // The handler receives the view's control; a control of any other type raises
            // ArgumentException.
            if (a is SignalsPlotLegend)
            {
              // The cast to IWizardStep throws if the current step is not a wizard step; OfType
              // keeps only DsPlot components and drops nulls.
              IEnumerable<DsPlot> plots = ((IWizardStep)this.navigationService.CurrentStep).ConfigurableComponents.OfType<DsPlot>();
              var ctrl = a as PlotLegend;
              // Clearing all connections before reconnecting keeps the legend in step with the
              // current step. For example, moving from a step with two plots to one with a single
              // plot leaves one connection, not three.
              ctrl.DisconnectAll();
              foreach (var item in plots)
              {
                // Plots whose Control is still null are skipped rather than connected.
                if (item != null && item.Control != null)
                {
                  ctrl.Connect(item.Control, this.log);
                }
              }
            }
            else
            {
              throw new ArgumentException();
            }
          }
        })
        .Configure();

      // This follows the same pattern as the signals legend, but for DsDataLoggerComponent. Here
      // the type check comes first, so a wrong control throws before the current step is read.
      this.viewManager.AddView<DRAVEVIO.DriveStartup.Controls.DataLogger.DataLoggerPlotLegend>()
       .SetDocking(ViewArea.Top)
       .SetCannotHide()
       .ShowIf(() => DataLogExistInStep(this.navigationService))
       .AddEvents(new Events()
       {
         OnChange = a =>
         {
           var ctrl = a as DataLoggerPlotLegend;
           if (ctrl == null)
           {
             throw new ArgumentException();
           }
           var dataloggers = ((IWizardStep)this.navigationService.CurrentStep).ConfigurableComponents.OfType<DsDataLoggerComponent>();
           ctrl.DisconnectAll();
           foreach (var datalogger in dataloggers)
           {
             if (datalogger != null && datalogger.Control != null) 
             {
               ctrl.Connect(datalogger.Control, this.log);
             }
           }
         }
       })
       .Configure();

      // Shown under the same condition as the data-logger legend; creation and change are handled
      // by DataLoggerSettingsCreated and DataLoggerSettingsChanged.
      this.viewManager.AddView<DataLoggerSettingsPropertiesGrid>()
        .SetDocking(ViewArea.Top)
        .SetCannotHide()
        .ShowIf(() => DataLogExistInStep(this.navigationService))
        .AddEvents(new Events
        {
          OnCreated = this.DataLoggerSettingsCreated,
          OnChange = this.DataLoggerSettingsChanged
        })
        .Configure();

      // No ShowIf predicate is set, unlike most registrations here.
      this.viewManager.AddView<DriveControler>()
        .SetHeight(85)
        .SetDocking(ViewArea.Top)
        .SetCannotHide()
        .Configure();

      // Shown only while a project is loaded; OnShow calls Reset each time the dialog is shown.
      this.viewManager.AddViewForm<ParametersViewDialog>()
        .SetSize(new Size(500, 500)) 
        .SetDocking(ViewArea.Tabbed)
        .SetImage(resources.ProjectView)
        .ShowInMenu(this.shell.viewToolStripMenuItem)
        .ShowIf(() => DsProjectPresent(this.projectManager))
        .AddEvents(new Events
        {
          OnCreated = ctrl =>
                             {
                               var dlg = (ParametersViewDialog)ctrl;
                               // AdminMode is read only when the dialog is created.
                               dlg.ShowAllParameters = Settings.Default.AdminMode;
                             },
          OnShow = ctrl => ((ParametersViewDialog)ctrl).Reset()
        })
        .Configure();

      // create the view for parameters
      var parametersView = this.viewManager.AddViewForm<ActualParametersDialog>()
      .SetWidth(300)
      .SetDocking(ViewArea.Right)
      .SetAutoHide(false)
      .SetImage(Resources.ActualParameters)
      .ShowInMenu(this.shell.viewToolStripMenuItem).ShowIf(() => IsDriveConnected(this.driveConnectivityService));
      // The builder held in parametersView is not used after Configure.
      parametersView.Configure();

      // Visible only while IsDriveConnected returns true for the connectivity service.
      this.viewManager.AddViewForm<ReadWriteValueDialog>()
        .SetDocking(ViewArea.Right)
        .SetAutoHide(false)
        .SetImage(Resources.WriteValue)
        .ShowInMenu(this.shell.driveToolStripMenuItem, Keys.W, true)
        .ShowIf(() => IsDriveConnected(this.driveConnectivityService))
        .Configure();

      this.viewManager.AddViewForm<DRAVEVIO.DriveStartup.Controls.Parameters.RichParameterBrowserDialog>()
        .SetSize(new Size(635, 600))
        .SetDocking(ViewArea.Tabbed)
        .SetAutoHide(false)
        .SetImage(Resources.browseImage)
        .ShowInMenu(this.shell.parametersToolStripMenuItem)
        .ShowIf(() => IsDriveConnected(this.driveConnectivityService))
        .AddEvents(new Events
        {
          OnClose = dialog =>
          {
            // The as-cast yields null for other types, and the null check then skips the close.
            var dlg = dialog as RichParameterBrowserDialog;
            if (dlg != null && !dlg.IsDisposed)
            {
              // The close is posted through BeginInvokeOnGui, and only for a dialog that is not
              // yet disposed.
              dlg.BeginInvokeOnGui(() => dlg.Close());
            }
          }
        })
        .Configure();

      this.viewManager.AddViewForm<MessageListDialog>()
        .SetDocking(ViewArea.Bottom)
        .SetImage(Resources.ErrorList)
        .ShowInMenu(this.shell.viewToolStripMenuItem)
        .Configure();

      // Registered through a factory type; the fault log download starts both when the dialog is
      // created and on each OnOpening event.
      this.viewManager.AddViewFactory<FaultLoggerDialogFactory>()
        .SetDocking(ViewArea.Bottom)
        .SetImage(Resources.FaultLogger)
        .ShowInMenu(this.shell.viewToolStripMenuItem)
        .ShowIf(() => IsDriveConnected(this.driveConnectivityService))
        .AddEvents(new Events
                     {
                       OnCreated = dialog =>
                         {
                           // A hard cast, so a factory producing anything other than
                           // FaultLoggerDialog throws InvalidCastException here.
                           var ctrl = (FaultLoggerDialog)dialog;
                           ctrl.DownloadAsync();
                         },
                       OnOpening = dialog =>
                         {
                           var ctrl = (FaultLoggerDialog)dialog;
                           ctrl.DownloadAsync();
                         }
                     })
        .Configure();

      // Plot dialogs load their presenter on show. On hide they stop plotting and unload the
      // presenter; on close they stop plotting and wait for saved data.
      this.viewManager.AddViewFactory<PlotDialogFactory>().SetSize(new Size(650, 400))
        .SetDocking(ViewArea.Tabbed)
        .ShowInMenu(this.shell.plotsToolStripMenuItem)
        .ShowIf(() => true)
        .AddEvents(new Events
        {
          OnShow = dialog =>
                       {
                         var ctrl = (PlotDialog)dialog;
                         ctrl.Presenter.Load();
                       },

          OnClose = dialog =>
                        {
                          var ctrl = (PlotDialog)dialog;
                          // Plotting is stopped before the wait on saved data; unlike OnHide,
                          // closing does not unload the presenter.
                          ctrl.StopPlot();
                          ctrl.WaitUntilDataIsSaved();
                        },
          OnHide = dialog =>
                       {
                         var ctrl = (PlotDialog)dialog;
                         ctrl.StopPlot();
                         // The handler does not wait for UnLoadAsync before returning.
                         ctrl.Presenter.UnLoadAsync();
                       }
        })
        .Configure();

      // Data-logger dialogs mirror the plot dialogs, without a StopPlot step on close or hide.
      this.viewManager.AddViewFactory<DataLoggerDialogFactory>().SetSize(new Size(700, 600))
        .SetDocking(ViewArea.Tabbed)
        .ShowInMenu(this.shell.dataLoggersToolStripMenuItem)
        .ShowIf(() => true)
        .AddEvents(new Events
        {
          OnShow = dialog =>
                       {
                         var ctrl = (DataLoggerDialog)dialog;
                         ctrl.Presenter.Load();
                       },

          OnClose = dialog =>
                        {
                          var ctrl = (DataLoggerDialog)dialog;
                          ctrl.WaitUntilDataIsSaved();
                        },
          OnHide = dialog =>
                       {
                         var ctrl = (DataLoggerDialog)dialog;
                         ctrl.Presenter.UnLoadAsync();
                       }
        })
        .Configure();

      // Both find-reference views use ProjectManagementServiceIsProjectPresent, which reads the
      // same IsProjectPresent property as DsProjectPresent.
      this.viewManager.AddViewForm<FindReferenceDialogResults>()
        .SetDocking(ViewArea.Bottom)
        .ShowInMenu(this.shell.viewToolStripMenuItem)
        .ShowIf(() => ProjectManagementServiceIsProjectPresent(this.projectManager))
        .Configure();
      this.viewManager.AddViewForm<FindReferenceDialog>()
        .SetSize(new Size(480, 104))
        .SetDocking(ViewArea.Tabbed)
        .ShowInMenu(this.shell.viewToolStripMenuItem)
        .ShowIf(() => ProjectManagementServiceIsProjectPresent(this.projectManager))
        .Configure();

      // IsStudioWriteable returns AdminMode, so the console and log browser exist only if admin
      // mode is set when Execute runs.
      if (this.IsStudioWriteable(Settings.Default))
      {
        // create the console dialog tab
        this.viewManager.AddViewForm<ScriptConsoleDialog>()
          .SetSize(new Size(420, 300)) 
          .SetDocking(ViewArea.Bottom)
          .SetImage(resources.Console)
          .ShowInMenu(this.shell.viewToolStripMenuItem)
          .AddEvents(new Events
                       {
                         OnShow = ctrl => ((ScriptConsoleDialog)ctrl).Focus(), 
                         OnChange = ctrl => ((ScriptConsoleDialog)ctrl).OnChangeStep()
                       })
          .Configure();

        // logDownloaderView holds the builder between setting the height and configuring the rest.
        var logDownloaderView = this.viewManager.AddView<LogBrowserForm>().SetHeight(120);

        logDownloaderView
          .SetDocking(ViewArea.Bottom)
          .SetImage(DRAVEVIO.DriveStartup.Properties.Resources.Paste?.ToBitmap())
          .ShowInMenu(this.shell.viewToolStripMenuItem, Keys.Alt | Keys.O)
          .ShowIf(() => true)
          .AddEvents(new Events
          {
            OnOpening = ctrl => ((LogBrowserForm)ctrl).Start(),
            OnClose = ctrl => ((LogBrowserForm)ctrl).Stop()
          })
          .Configure();
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// If any step is selected
    /// </summary>
    /// <param name="a">current step</param>
    /// <returns>"true" if any step is selected</returns>
    private static bool AnyStepSelected(object a)
    {
      // Uses as-casts, so an argument that is not an INavigationService throws
      // NullReferenceException. Returns true only for a current step whose IsDestroyed is false.
      return (((a as INavigationService).CurrentStep != null) && (!(a as INavigationService).CurrentStep.IsDestroyed));
    }

    /// <summary>
    /// If any data long is present
    /// </summary>
    /// <param name="a">current step</param>
    /// <returns>"true" if any dalilog is selected</returns>
    private static bool DataLogExistInStep(object a)
    {
      // The && short-circuits, so the IWizardStep cast happens only for a selected, live step.
      // Count() > 0 enumerates every data-logger component to test for at least one.
      return AnyStepSelected(a) &&
        ((IWizardStep)((INavigationService)a).CurrentStep).ConfigurableComponents.OfType<DsDataLoggerComponent>().Count() > 0;
    }

    /// <summary>
    /// If any plot is present
    /// </summary>
    /// <param name="a">current step</param>
    /// <returns>"true" if any plot is selected</returns>
    private static bool PlotsExistInStep(object a)
    {
      // Same check as DataLogExistInStep, applied to DsPlot components.
      return AnyStepSelected(a) &&
        ((IWizardStep)((INavigationService)a).CurrentStep).ConfigurableComponents.OfType<DsPlot>().Count() > 0;
    }

    /// <summary>
    /// Creation handler: it gives the grid this task's UI service and sorts its properties by
    /// category.
    /// </summary>
    private void DataLoggerSettingsCreated(Control control)
    {
      var grid = control as DataLoggerSettingsPropertiesGrid;
      if (grid == null)
      {
        throw new ArgumentException();
      }
      grid.OverrideUIService(this.uiService);
      grid.PropertySort = PropertySort.Categorized;
    }

    /// <summary>
    /// Change handler: it points the grid at the settings of the current step's data logger and
    /// watches that model for later changes.
    /// </summary>
    private void DataLoggerSettingsChanged(Control control)
    {
      var grid = control as DataLoggerSettingsPropertiesGrid;
      if (grid == null)
      {
        throw new ArgumentException();
      }
      // Only the first data logger of the step is used; with two loggers, the second one's
      // settings never reach the grid. With none, the grid keeps its previous object.
      var datalogger = ((IWizardStep)this.navigationService.CurrentStep).ConfigurableComponents.OfType<DsDataLoggerComponent>().FirstOrDefault();
      if (datalogger == null)
      {
        return;
      }
      IDataLoggerViewModel model = datalogger.Model;
      // Removing before adding keeps exactly one subscription when this handler runs again for the
      // same model; without the removal, each step change would add another call of
      // DataLoggerPropertiesChanged.
      model.PropertiesChanged -= this.DataLoggerPropertiesChanged;
      model.PropertiesChanged += this.DataLoggerPropertiesChanged;
      grid.SelectedObject = model.Settings;
    }

    /// <summary>
    /// Refreshes the grid only if the sender is a data-logger view model and exactly one grid is
    /// registered. The grid must also be undisposed and visible, and the event must set RefreshUI.
    /// </summary>
    private void DataLoggerPropertiesChanged(object source, DataloggerChangedEventArgs e)
    {
      IDataLoggerViewModel model = source as IDataLoggerViewModel;
      if (model == null)
      {
        return;
      }
      // SingleOrDefault throws if more than one DataLoggerSettingsPropertiesGrid is registered.
      DataLoggerSettingsPropertiesGrid grid = this.viewManager.Views.OfType<DataLoggerSettingsPropertiesGrid>().SingleOrDefault();
      if (grid == null)
      {
        return;
      }
      if (grid.IsDisposed)
      {
        return;
      }
      if (!grid.Visible)
      {
        return;
      }
      if (!e.RefreshUI)
      {
        return;
      }
      // The selected object and the expansion are posted together through BeginInvokeOnGui rather
      // than set inside the handler.
      grid.BeginInvokeOnGui(() =>
      {
        grid.SelectedObject = model.Settings;
        grid.ExpandAllGridItems();
      });
    }

    /// <summary>
    /// Shell closed event. Used to close all the opened views
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">Empty args, not used.</param>
    private void ShellClosed(object sender, EventArgs e)
    {
      // The local copy and null-conditional cover a viewManager already cleared by Dispose.
      var manager = this.viewManager;
      manager?.CloseAllViews();
    }

    /// <summary>
    /// Writeability depends solely on the AdminMode setting passed in.
    /// </summary>
    private bool IsStudioWriteable(Settings a)
    {
      return a.AdminMode;
    }

    /// <summary>
    /// Evaluates a boolean condition whether DS is connected to drive or not. 
    /// Here we use the IDriveConnectivityService
    /// </summary>
    /// <param name="driveConnectivityService">The Drive Connectivity Service</param>
    private bool IsDriveConnected(IDriveConnectivityService driveConnectivityService)
    {
      // Read on every evaluation, so visibility follows the live connection state.
      return driveConnectivityService.IsConnectedToDevice;
    }

    /// <summary>
    /// Evaluates whether a DS project has been loaded or not
    /// </summary>
    /// <param name="projectManager">The project management service</param>
    /// <returns>True if a DS project is loaded</returns>
    private bool DsProjectPresent(IProjectManagementService projectManager)
    {
      return projectManager.IsProjectPresent;
    }

    private bool ProjectManagementServiceIsProjectPresent(IProjectManagementService projectManagementService)
    {
      return projectManagementService.IsProjectPresent;
    }
    #endregion

    #region IDisposable Pattern Implementation

    /// <summary>Releases unmanaged and - optionally - managed resources</summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "shell", Justification = "Shell is not disposed here it is only an external dependency. So not all disposable fields must be disposed in dispose method. But will remove total supress message later.")]
    protected virtual void Dispose(bool disposing)
    {
      // Repeated calls return here once disposal has completed.
      if (this.IsDisposed)
      {
        return;
      }

      // With disposing false, nothing is released and IsDisposed stays false.
      if (disposing)
      {
        if (this.shell != null)
        {
          // Unhooking releases the shell's reference to this task; the shell is only released, not
          // disposed.
          this.shell.Closed -= this.ShellClosed;
          this.shell = null;
        }

        if (this.uiService != null)
        {
          // The UI service is disposed by this task, unlike the other services, which are only
          // dereferenced.
          this.uiService.Dispose();
          this.uiService = null;
        }

        // After this, the predicates and handlers registered by Execute read null service fields.
        this.driveConnectivityService = null;
        this.viewManager = null;
        this.navigationService = null;
        this.projectManager = null;
        this.log = null;

        // Set only on the disposing path, so the guard above applies only after a Dispose(true).
        this.IsDisposed = true;
      }
    }

    #endregion
  }
}
