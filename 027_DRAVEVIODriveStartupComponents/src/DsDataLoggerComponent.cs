/*
 * Hosts a data-logger plot inside a wizard step and keeps its view model, plot control, saved plot
 * files and wizard configuration in step. The constructor gives the component a placeholder view
 * model with no services, so Model is set before Connect runs. Connect then resolves services from
 * the wizard context, builds a working view model and subscribes to its change events.
 * CreateControl hands that model to the plot, and InitializeControl reloads any saved plot file
 * from a ".plots" folder beside the project file. Model changes are raised as ValueChanged except
 * while InitializeFromConfig is applying the config. RunOnApplyActions writes other-plot
 * attachments into the configuration, saves the plot and records its path; Hide and Dispose detach
 * handlers and release the control, measurements and model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Abstractions;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Components.Configs;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.Controls.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.DataLogger;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Item = DRAVEVIO.DriveStartup.Controls.Common.ImageChooser.Item;

namespace DRAVEVIO.DriveStartup.Components
{
    /// <summary>
    /// The component is used to create a DataLogger view from the appropriate configurations in Wizard steps.
    /// </summary>
    [ComponentConfigurator(typeof(DsDataLoggerConfigurator))]
    [AmountOnSurface(1)]
    [ReportElement("DataLogger")]
    [ReportParentElement("Paragraph")]
    public class DsDataLoggerComponent :
        DsPlotBaseComponent<DsDataLoggerPlot, DataLoggerComponentConfig>, IDataLoggerModelSource
    {
        #region Private fields

        /// <summary>
        /// The measurements for the component.
        /// </summary>
        private DataLoggerPlotMeasurements measurements;
        
        /// <summary>
        /// A value indicating whether this instance is modifying the config.
        /// </summary>
        private bool isModifyingConfig;

        /// <summary>
        /// The view model of the component.
        /// </summary>
        private IDataLoggerViewModel model;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DsDataLoggerComponent"/> class.
        /// </summary>
        public DsDataLoggerComponent()
        {
            // Always initialize api dialog model!
            Model = new DataLoggerViewModel((DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityService)null, null, null, null, null, null, null,null, false , false);
        }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // The base state is always updated, but the plot's controller is only switched
                // once the control exists; before that only the base flag changes.
                base.Enabled = value;
                if (IsControlCreated)
                {
                    Control.ControllerEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public virtual IDataLoggerViewModel Model
        {
            get => model;
            private set => model = value;
        }

        /// <inheritdoc />
        public override string TranslatedDisplayName
        {
            // FetchTranslatedDisplayName returns the model's Name when a model exists, so the base
            // name is used only when that chain yields null.
            get => FetchTranslatedDisplayName() ?? base.TranslatedDisplayName;
            set => base.TranslatedDisplayName = value;
        }

        /// <inheritdoc />
        public override string Value
        {
            // Before the plot control is created, the value comes from the stored configuration
            // instead of the base property.
            get => IsControlCreated ? base.Value : GetConfigValue();
            set => base.Value = value;
        }

        #endregion

        #region Public Methods

        /// <inheritdoc />
        public override void Connect(IWizardContext context)
        {
            m_projectManager = context.Resolve<IProjectManagementService>();
            var boardProspector = context.Resolve<IBoardProspector>();
            var parametersForChannelSelector = context.Resolve<DRAVEVIO.DS.DriveStartup.Core.Api.Parameters.IParametersSelectorForChannel>();
            var viewModelConverter = context.Resolve<IDataLoggerViewModelConverter>();
            var loggersManager = context.Resolve<IDataLoggersManager>();

            DataLoggerChangedGlobalEvent loggerChangedGlobalEvent = context.Resolve<DataLoggerChangedGlobalEvent>();

            // The working view model below is built only after base.Connect, using
            // m_connectivityService, m_uiService and m_loggerManager as they stand at that point.
            base.Connect(context);

            this.Model = new DataLoggerViewModel(m_connectivityService, parametersForChannelSelector, m_uiService, viewModelConverter, loggersManager, boardProspector, loggerChangedGlobalEvent, m_loggerManager, false, false);
            // These subscriptions are removed again in Hide; without that, model changes would
            // keep raising ValueChanged after the step is hidden.
            Model.PropertyChanged += this.ModelOnPropertyChanged;
            Model.PropertiesChanged += this.Model_PropertiesChanged;
        }

        /// <inheritdoc />
        public override System.Windows.Forms.Control CreateControl()
        {
            var plot = new DsDataLoggerPlot();

            // The explicit cast throws InvalidCastException if the connectivity service does not
            // implement IDeviceConnectivityService.
            plot.Initialize(m_uiService, m_fileSystem, m_memoryInterruptManager, m_memoryUtils, (IDeviceConnectivityService)m_connectivityService, m_plotSerializationManager, Model, m_loggerManager);

            return plot;
        }

        /// <inheritdoc />
        public override void Display()
        {
            base.Display();
            // In design mode no plot folders, measurements or comments are set up.
            if (IsDesignMode)
            {
                return;
            }

            var plotPathProvider = new SignalsPlotPathProvider(m_fileSystem, m_mainPlotsDirAbsolutePath, m_currentPlotsDirRelativePath);
            // The plots folder is created before the measurements object is given the path
            // provider.
            plotPathProvider.EnsureDirectoryExists();
            measurements = new DataLoggerPlotMeasurements(Control, plotPathProvider, m_fileSystem, Control);
            measurements.Initialize();
            // Comments are taken from the plot only after Display has created the measurements.
            m_comments = Control.Comments;
            TryLoadOtherPlots();
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();
            m_projectManager = null;
            // Measurements are released after the base dispose, and the model is disposed last and
            // cleared so later null checks skip it.
            DisposeMeasurements();
            if (Model != null)
            {
                ((IDisposable)Model).Dispose();
                Model = null;
            }
        }

        /// <inheritdoc />
        public override string FetchTranslatedDisplayName()
        {
            return Model?.Name ?? base.FetchTranslatedDisplayName();
        }

        /// <inheritdoc />
        public override void Hide()
        {
            if (Model != null)
            {
                // Hide detaches from the model and the plot before destroying the control, so
                // neither can call back into a hidden component.
                Model.PropertyChanged -= ModelOnPropertyChanged;
                Model.PropertiesChanged -= Model_PropertiesChanged;
            }
            if (IsControlCreated)
            {
                Control.DataItemPropertyMappedToViewChanged -= Plot_DataItemPropertyMappedToViewChanged;
                Control.ViewChangedByUser -= Plot_ViewChangedByUser;
                Control.CommentsChanged -= PlotCommentsChanged;
                Control.DataItemsCollectionChanged -= DataItemsCollectionChanged;
                Control.Destroy();
            }
            base.Hide();
        }

        /// <inheritdoc />
        public override bool RunOnApplyActions()
        {
            base.RunOnApplyActions();
            // Attachments and the saved plot file are handled only when the component is bound to
            // configuration data.
            if (!string.IsNullOrEmpty(DataBinding))
            {
                foreach (Item item in m_otherPlots)
                {
                    // Each other plot gets its own key, for example DataBinding "Drive.Log" with
                    // item Id 3 gives "Drive.Log@3".
                    var plotPath = DataBinding + "@" + item.Id.ToString();
                    if (item.Attach)
                    {
                        // Attached plots store their value under that key; detached ones remove an
                        // existing entry and do nothing when none exists.
                        Configuration.Set(plotPath, item.Value);
                    }
                    else if (Configuration[plotPath] != null)
                    {
                        Configuration.Remove(Configuration[plotPath]);
                    }
                }
                // The plot is saved under the "DataLogger" name, and the returned path is written
                // into the last position of Value.
                var savedFilePath = SavePlot("DataLogger", true);
                SetPlotPath(savedFilePath);
            }
            // The base actions run a second time here, after Value holds the new plot path, and
            // this second result is the one returned.
            var result = base.RunOnApplyActions();
            RemovePlotIfEmpty(true);
            return result;
        }

        /// <inheritdoc />
        protected override void ConnectivityServiceOnConnectionStatusChanged(object sender, EventArgs eventArgs)
        {
            // The connection status can change before the plot control has been created.
            if (Control == null)
            {
                return;
            }

            if (Control.IsDisposed == false)
            {
                // InvokeOnGui runs the refresh with the plot, which the status event may not be
                // raised on the UI thread for.
                Control.InvokeOnGui(RefreshPlotAfterConnectionChange);
            }
        }

        /// <inheritdoc />
        protected override string GetDataFilePath(IProjectManagementService projectManager)
        {
            // The file lives in the current step's subfolder under the main ".plots" folder, with
            // the name generated by the serialization manager from "DataLogger".
            string dirPath = m_fileSystem.Path.Combine(MainPlotPath(projectManager), CurrentPlotPath());
            return m_plotSerializationManager.GenerateFileName(dirPath, "DataLogger");
        }

        /// <inheritdoc />
        protected override void InitializeControl()
        {
            base.InitializeControl();
            if (IsDesignMode)
            {
                return;
            }

            // Menu items are added even when no project manager can be resolved.
            Control.AddMenuItems(AdditionalMenuItems);
            // Without a project manager, no saved plot is loaded and the data-item and translation
            // setup below is skipped.
            if (!Context.TryResolve(out m_projectManager))
            {
                return;
            }

            // Initialize plot
            string dataFilePath = GetDataFilePath(m_projectManager);
            if (m_fileSystem.File.Exists(dataFilePath))
            {
                try
                {
                    // If a progress display is already open the plot is loaded directly; otherwise
                    // loading runs inside a new progress display with a translated message.
                    if (m_uiService.IsProgressVisible)
                    {
                        Control.DeserializePlot(dataFilePath);
                    }
                    else
                    {
                        m_uiService.RunWithProgress(notifier => { notifier.Notify(Translator.Translate("STR_DATALOGGER_PROGRESS_MSG")); Control.DeserializePlot(dataFilePath); });
                    }
                }
                catch (InsufficientMemoryException e)
                {
                    // Only InsufficientMemoryException is handled: it is logged, shown to the user
                    // and the partly loaded plot is cleared; other exceptions propagate.
                    m_loggerManager.LogError(e);
                    m_uiService.ShowError(e.Message);
                    Control.ClearWholePlot();
                }
            }
            // Data items are customized whether or not a saved plot file existed.
            CustomizeDataItems(true);
            UpdateTranslations();
        }

        /// <inheritdoc />
        protected override void InitializeFromConfig()
        {
            base.InitializeFromConfig();
            try
            {
                // The flag makes both model handlers ignore the change events raised while the
                // config is applied; finally clears it even if ConfigureViewModel throws.
                isModifyingConfig = true;
                Model.ConfigureViewModel(Config);
            }
            finally
            {
                isModifyingConfig = false;
            }
            // The controller visibility is set after the model is configured; this needs Control
            // to exist.
            Control.DisplayController = Config.DisplayControler;
        }

        /// <inheritdoc />
        protected override string MainPlotPath(IProjectManagementService projectManager)
        {
            // For a project file "C:\proj\motor.dsp" this yields "C:\proj" and "motor", giving
            // "C:\proj\motor.plots".
            string serializedFileDir = m_fileSystem.Path.GetDirectoryName(projectManager.CurrentFile);
            string serializedFileName = m_fileSystem.Path.GetFileNameWithoutExtension(projectManager.CurrentFile);
            return m_fileSystem.Path.Combine(serializedFileDir, serializedFileName + ".plots");
        }

        /// <inheritdoc />
        protected override void OnLanguageChange(ApplicationLanguageChangedEventArgument languageChange)
        {
            base.OnLanguageChange(languageChange);
            // Measurements exist only after Display, so a language change before that updates only
            // the base texts.
            if (measurements != null)
            {
                measurements.InitializeComponentText();
            }
        }

        /// <summary>
        /// Sets the plot path. (used in the callback to SavePlot method)
        /// </summary>
        /// <param name="path">The path.</param>
        protected virtual void SetPlotPath(string path)
        {
            // SetValue replaces the last position of the current Value with the path; Value reads
            // from config until the control is created.
            Value = Value.SetValue(path, PositionValues.Last);
        }

        /// <summary>
        /// Handles the ModelOnPropertiesChanged event of the model..
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The new value.</param>
        private void Model_PropertiesChanged(object sender, DataloggerChangedEventArgs e)
        {
            // Changes made while InitializeFromConfig applies the config are not reported as user
            // changes.
            if (this.isModifyingConfig)
            {
                return;
            }

            this.OnValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Handles the model on property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (isModifyingConfig)
            {
                return;
            }

            OnValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Refreshes the plot on the GUI thread after the connection status has changed.
        /// </summary>
        /// <param name="plot">The plot.</param>
        private void RefreshPlotAfterConnectionChange(DsDataLoggerPlot plot)
        {
            if (Model != null)
            {
                // After reconnecting, the board and index are selected again from the config.
                Model.SelectBoardAndIndex(Config);
            }
            plot.RefreshTranslatedTexts();
            // false is passed here, whereas InitializeControl passes true on first setup.
            CustomizeDataItems(false);
        }

        /// <summary>
        /// Disposes the measurements
        /// </summary>
        private void DisposeMeasurements()
        {
            // Clearing the field makes a second call do nothing.
            if (measurements != null)
            {
                measurements.Dispose();
                measurements = null;
            }
        }

        #endregion
    }
}
