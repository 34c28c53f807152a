/*
 * DsPlot wraps a SignalsPlot control as a wizard component: it resolves its services in Connect,
 * builds the control in CreateControl, then loads saved plot data or builds data items from
 * Config.DataItems, and saves the plot on apply. Connect has to run before CreateControl and
 * Display, because the add-signal factory and the parameters selector it resolves are used there.
 * Display wires monitoring events and measurements, and Hide unwires them and destroys the
 * control. The sampling interval is kept in step between Config and the control in both
 * directions: by the constructor's mapping and by the PropertyChanged handler.
 */
namespace DRAVEVIO.DriveStartup.Components
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Windows.Forms;
    using DRAVEVIO.DriveStartup.Components.Configs;
    using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
    using DRAVEVIO.DriveStartup.Controls.Ploting;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.Parameters;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Services.Api.Device;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.WizardEngine.Api.ProjectManagement;
    using Autofac;
    using global::Core.Lib.Extensions;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Services.Api;
    using DRAVEVIO.DriveStartup.Components.Configurators;

    /// <summary>
    /// Signals plot component
    /// </summary>
    [ComponentConfigurator(typeof(DsPlotConfigurator))]
    [ReportElement(Constants.ReportingXmlConstants.ImageElement)]
    [ReportParentElement(Constants.ReportingXmlConstants.ParagraphElement)]
    public class DsPlot : DsPlotBaseComponent<SignalsPlot, PlotComponentConfig>
    {
        /// <summary>
        /// Resolved in Connect and called once per CreateControl to supply the SignalsPlot's
        /// add-signal manager; it is null before Connect and after Dispose.
        /// </summary>
        private ServiceFactory<IAddSignalManager> m_addSignalManagerFactory;
        /// <summary>
        /// Used by GetDataFilePath only while non-null, so migration is skipped before Connect and
        /// after Dispose.
        /// </summary>
        private IPlotMigrator m_migrator;
        private IParametersSelector m_parametersSelector;
        /// <summary>
        /// Holds the reload-request subscription; disposed before resubscribing in Connect so
        /// repeated Connect calls do not stack handlers, and again in Dispose.
        /// </summary>
        private IDisposable m_disposable;
        /// <summary>
        /// Built in Display, refreshed on language change, and disposed and nulled in Dispose; it
        /// stays null until Display runs.
        /// </summary>
        private SignalsPlotMeasurements m_measurements;

        /// <summary>
        /// Default DsPlot constructor
        /// </summary>
        public DsPlot()
        {
            // Register delegate for mapping SamplingInterval refreshing after changing SamplingRate value
            Mapper.RegisterMapping(() => ((SignalsPlot)Control).SamplingInterval, () => Config.SamplingInterval);
        }

        #region Overrides of WizardComponent

        /// <inheritdoc />
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                base.Enabled = value;
                // The controller is only touched once the control exists; before that,
                // InitializeFromConfig copies Enabled into ControlerEnabled instead.
                if (IsControlCreated)
                {
                    ((PlotWithMonitoring)Control).ControlerEnabled = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Specifies if monitoring on plot is allowed
        /// </summary>
        public virtual bool MonitoringEnabled
        {
            // Reads and writes go straight to the control, so this property must not be used
            // before the control is created.
            get => ((PlotWithMonitoring)Control).MonitoringEnabled;
            set => ((PlotWithMonitoring)Control).MonitoringEnabled = value;
        }

        /// <inheritdoc />
        public override void Connect(IWizardContext context)
        {
            base.Connect(context);
            m_addSignalManagerFactory = context.Resolve<ServiceFactory<IAddSignalManager>>();
            m_migrator = context.Resolve<IPlotMigrator>();

            // With no reload observable, no subscription is made and reload requests are not
            // handled here.
            if (m_connectivityService.ReloadSubscriptionRequestObservable != null)
            {
                m_disposable?.Dispose();
                m_disposable = m_connectivityService.ReloadSubscriptionRequestObservable.Subscribe(c =>
                {
                    // The plot subscription is released on every reload request, even when the
                    // control is already gone.
                    if (m_plotSubscriptionManager != null)
                        m_plotSubscriptionManager.ReleaseSubscribtion();

                    // GUI work is skipped for a missing or disposed control, since posting to it
                    // would fail.
                    if (Control == null) return;
                    if (Control.IsDisposed) return;

                    // Queues the monitoring change on the GUI thread instead of running it on the
                    // notifying thread.
                    Control.BeginInvokeOnGui(() =>
                    {
                        // Only a running monitor is changed; FakeMonitoringPause is set before
                        // MonitoringEnabled is cleared, so the flag is already set when monitoring
                        // stops.
                        if (!MonitoringEnabled)
                        {
                            return;
                        }

                        ((PlotWithMonitoring)Control).FakeMonitoringPause = true;
                        MonitoringEnabled = false;
                    });
                });
            }

            // Read later by Display, which passes it to Control.Initialize.
            m_parametersSelector = context.Resolve<IParametersSelector>();
        }

        /// <inheritdoc />
        public override Control CreateControl()
        {
            // Casts the connectivity service to IDeviceConnectivityService, which throws
            // InvalidCastException if the resolved service does not implement it.
            return new SignalsPlot(m_addSignalManagerFactory(), m_fileSystem, m_plotSubscriptionManager, m_uiService,
                (IDeviceConnectivityService)m_connectivityService, m_memoryInterruptManager,
                m_plotSerializationManager, m_memoryUtils, m_loggerManager);
        }

        /// <inheritdoc />
        public override void Display()
        {
            base.Display();

            // In design mode nothing below runs; otherwise the MonitoringStarted handler is
            // removed and then added, so repeated Display calls leave exactly one subscription.
            if (IsDesignMode)
            {
                return;
            }

            ((PlotWithMonitoring)Control).MonitoringStarted -= PlotOnMonitoringStarted;
            ((PlotWithMonitoring)Control).MonitoringStarted += PlotOnMonitoringStarted;
            Control.Initialize(m_parametersSelector);

            // The interval is only ever raised: if the minimum for the item count is 4 and Config
            // holds 2, Config becomes 4, while a Config of 6 stays 6.
            int samplingInterval = Control.ReadOnlyDataItems.Count().GetMinimalSamplingInterval();
            if (samplingInterval > Config.SamplingInterval)
            {
                Config.SamplingInterval = samplingInterval;
            }

            // The plots directory is created before the measurements object, which receives this
            // provider, is built.
            var plotPathProvider = new SignalsPlotPathProvider(m_fileSystem, m_mainPlotsDirAbsolutePath, m_currentPlotsDirRelativePath);
            plotPathProvider.EnsureDirectoryExists();
            m_measurements = new SignalsPlotMeasurements(Control, plotPathProvider, m_fileSystem, Control);

            m_measurements.Initialize();

            // Runs after the measurements are initialized, as the last step of Display.
            TryLoadOtherPlots();
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();

            // Base disposal runs first; then the reload subscription and the measurements are
            // released and the resolved services are dropped.
            m_disposable?.Dispose();

            if (m_measurements != null)
            {
                m_measurements.Dispose();
                m_measurements = null;
            }

            m_addSignalManagerFactory = null;
            m_migrator = null;
            m_parametersSelector = null;
        }

        /// <inheritdoc />
        public override void Hide()
        {
            // Every handler attached in Display and InitializeControl is removed before Destroy,
            // and only when a control exists; base.Hide always runs.
            if (IsControlCreated)
            {
                ((PlotWithMonitoring)Control).MonitoringStarted -= PlotOnMonitoringStarted;
                Control.DataItemPropertyMappedToViewChanged -= Plot_DataItemPropertyMappedToViewChanged;
                Control.ViewChangedByUser -= Plot_ViewChangedByUser;
                Control.CommentsChanged -= PlotCommentsChanged;
                Control.DataItemsCollectionChanged -= DataItemsCollectionChanged;
                Control.PropertyChanged -= ControlOnPropertyChanged;
                Control.Destroy();
            }

            base.Hide();
        }

        #region Overrides of WizardComponent

        /// <inheritdoc />
        public override bool RunOnApplyActions()
        {
            // The base actions run twice: once here, with the result discarded, and again after
            // Value is assigned, and only that second result is returned.
            base.RunOnApplyActions();

            // Image items and the plot file are stored only for a component that has a
            // DataBinding.
            if (!string.IsNullOrEmpty(this.DataBinding))
            {
                foreach (var imageItem in m_otherPlots)
                {
                    // For DataBinding "Plot1" and an item Id of 3, the key is "Plot1_3".
                    string itemKey = this.DataBinding + "_" + imageItem.Id.ToString();

                    // Attached items are written or overwritten; detached items lose any existing
                    // entry; a missing entry is skipped.
                    if (imageItem.Attach)
                    {
                        this.Configuration.Set(itemKey, imageItem.Value);
                        continue;
                    }

                    if (this.Configuration[itemKey] == null)
                        continue;

                    this.Configuration.Remove(this.Configuration[itemKey]);
                }

                // The path returned by SavePlot becomes the component's Value.
                Value = this.SavePlot(Constants.PlotSerializationConstants.RooPlotExtension, true);
            }

            bool result = base.RunOnApplyActions();
            // Runs after the second base call, so the emptiness check sees the saved state.
            this.RemovePlotIfEmpty(false);

            return result;
        }

        #endregion

        #region Overrides of DsPlotBaseComponent<SignalsPlot,PlotComponentConfig>

        /// <inheritdoc />
        protected override void ConnectivityServiceOnConnectionStatusChanged(object sender, EventArgs eventArgs)
        {
            // Connection changes for a missing or disposed control are ignored.
            if (this.Control == null)
            {
                return;
            }

            if (this.Control.IsDisposed)
            {
                return;
            }

            // On the GUI thread the plot is restored first, then the data items are customized
            // without the forced update for unassigned addresses.
            this.Control.InvokeOnGui(s =>
            {
                s.RestorePlot();
                this.CustomizeDataItems(false);
            });
        }

        /// <inheritdoc />
        protected override string GetDataFilePath(IProjectManagementService projectManager)
        {
            // The target folder is the main plot path combined with the current plot path;
            // migration is tried only when a migrator exists and this folder is missing.
            var plotPath = m_fileSystem.Path.Combine(this.MainPlotPath(projectManager), this.CurrentPlotPath());

            if ((m_migrator != null) && !Directory.Exists(plotPath))
            {
                // First candidate: the folder part of the stored configuration value under the
                // main path, so a value of "sub/plot.x" gives mainPath/sub.
                var oldPlotPath = string.Empty;
                if ((this.ConfigurationItem != null) &&
                    !string.IsNullOrWhiteSpace(this.ConfigurationItem.Value))
                {
                    oldPlotPath = m_fileSystem.Path.Combine(
                        this.MainPlotPath(projectManager),
                        m_fileSystem.Path.GetDirectoryName(this.ConfigurationItem.Value));
                }

                // If that candidate is empty or missing, the older naming from CurrentPlotPathOld
                // is tried.
                if (string.IsNullOrWhiteSpace(oldPlotPath) || !m_fileSystem.Directory.Exists(oldPlotPath))
                {
                    oldPlotPath = m_fileSystem.Path.Combine(this.MainPlotPath(projectManager), this.CurrentPlotPathOld());
                }

                // Data is migrated only from an existing old folder; otherwise the new folder just
                // stays absent.
                if (m_fileSystem.Directory.Exists(oldPlotPath))
                {
                    m_migrator.MigratePlotToNewFolder(oldPlotPath, plotPath);
                }
            }

            // The file name is generated for the new folder whether or not migration happened.
            return m_plotSerializationManager.GenerateFileName(plotPath, Constants.PlotSerializationConstants.RooPlotExtension);
        }

        /// <inheritdoc />
        protected override void InitializeControl()
        {
            base.InitializeControl();

            if (IsDesignMode)
            {
                return;
            }

            // PropertyChanged is removed before being added so repeated initialization keeps a
            // single handler.
            this.Control.AddMenuItems(AdditionalMenuItems);
            this.Control.PropertyChanged -= ControlOnPropertyChanged;
            this.Control.PropertyChanged += ControlOnPropertyChanged;

            // Without a project manager, no data is loaded, and CustomizeDataItems and
            // UpdateTranslations are skipped as well.
            if (!this.Context.TryResolve(out this.m_projectManager))
            {
                return;
            }

            string dataFilePath = this.GetDataFilePath(this.m_projectManager);

            // A saved file takes priority over Config.DataItems; an already visible progress
            // display is reused rather than a second one being opened.
            if (this.m_fileSystem.File.Exists(dataFilePath))
            {
                try
                {
                    if (this.m_uiService.IsProgressVisible)
                    {
                        this.Control.DeserializePlot(dataFilePath);
                    }
                    else
                    {
                        this.m_uiService.RunWithProgress(notifier =>
                        {
                            notifier.Notify(Translator.Translate(ComponentText.LOADING_DATA));
                            this.Control.DeserializePlot(dataFilePath);
                        });
                    }
                }
                catch (InsufficientMemoryException e)
                {
                    // Only InsufficientMemoryException is handled, by logging it, showing its
                    // message and clearing the plot; any other exception propagates.
                    m_loggerManager.LogError(e);
                    m_uiService.ShowError(e.Message);
                    this.Control.ClearWholePlot();
                }
            }
            else
            {
                // With no saved file the plot is rebuilt from configuration, silently skipping
                // bindings that fail ParameterAddress.TryParse.
                this.Control.ClearWholePlot();

                foreach (var dataItemConfig in Config.DataItems)
                {
                    if (!ParameterAddress.TryParse((string)dataItemConfig.DataBinding, out var parameterAddress))
                    {
                        continue;
                    }

                    Control.AddDataItem(CreateDataItem(dataItemConfig, parameterAddress));
                }
            }

            // Runs after either branch, and after the catch, with the forced update for unassigned
            // addresses.
            this.CustomizeDataItems(true);
            this.UpdateTranslations();
        }        

        /// <inheritdoc />
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();

            this.Control.ControlerEnabled = this.Enabled;
            this.Control.DisplayControler = this.Config.DisplayControler;
            // The start button shows only when Config has no start conditions; the conditions are
            // appended to the control's existing lists rather than replacing them.
            this.Control.StartButtonVisible = !this.Config.StartConditions.Any();
            this.Control.StartConditions.AddRange(this.Config.StartConditions);
            this.Control.StopConditions.AddRange(this.Config.StopConditions);
        }

        /// <inheritdoc />
        protected override string MainPlotPath(IProjectManagementService projectManager)
        {
            // For a project file "dir/project.ext" the result is "dir/project_data".
            var fileName = this.m_fileSystem.Path.GetFileNameWithoutExtension(projectManager.CurrentFile);
            var plotPath = this.m_fileSystem.Path.GetDirectoryName(projectManager.CurrentFile);
            return this.m_fileSystem.Path.Combine(plotPath, fileName + "_data");
        }

        /// <inheritdoc />
        protected override void OnLanguageChange(ApplicationLanguageChangedEventArgument languageChange)
        {
            base.OnLanguageChange(languageChange);
            // Measurements exist only after Display, so a language change before then updates only
            // the base texts.
            if (m_measurements != null)
            {
                m_measurements.InitializeComponentText();
            }
        }

        /// <inheritdoc />
        protected override void CustomizeDataItems(bool updateIfOpcAddressesNotAssigned = true)
        {
            // If the control or service is missing or the control is disposed, the start button
            // keeps its current state; otherwise it is enabled only while connected and not
            // already monitoring.
            base.CustomizeDataItems(updateIfOpcAddressesNotAssigned);

            if (Control == null)
            {
                return;
            }

            if (m_connectivityService == null)
            { 
                return;
            }

            if (Control.IsDisposed)
            {
                return;
            }

            if (this.m_connectivityService.IsConnectedToDevice)
            {
                Control.StartButtonEnabled = !Control.IsMonitoringStarted;
            }
            else
            {
                Control.StartButtonEnabled = false;
            }
        }

        #endregion

        private void PlotOnMonitoringStarted(object sender, MonitoringEventArgs e)
        {
            // Starting monitoring is reported as a value change, passing the monitoring event
            // arguments along.
            this.OnValueChanged(e);
        }

        private void ControlOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies the control's interval back into Config, so the value also flows from control
            // to Config.
            if (e.PropertyName == nameof(SignalsPlot.SamplingInterval))
            {
                this.Config.SamplingInterval = this.Control.SamplingInterval;
            }
        }
    }
}
