/*
 * Downloads every stored configuration to the connected drive after the user confirms, then brings
 * the wizard steps, open dialogs and project file up to date. Execute runs a fixed sequence: clear
 * the message log, re-initialize all created steps, download each configuration, re-apply or
 * refresh the steps, update open dialogs, and save the project. Each configuration's items are
 * sorted by where their owning step sits in the navigator's flattened step tree. The parameter
 * description provider is picked from the configuration's "DeviceType" value. CanExecute is driven
 * by connection and project-loaded events subscribed in the constructor and unsubscribed in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Views.MessageList;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// This command is called when user wants to download all the configuration items. 
    /// </summary>
    public class DownloadAllParametersCommand : Command
    {
        /// <summary>
        /// The event subscriptions are made through Initialize here, so CanExecute changes only
        /// when one of those events is published.
        /// </summary>
        public DownloadAllParametersCommand(IConfigurationDownloaderService configurationDownloaderService, IConfigurationManager configurationManager,
            IWizardMessageLogger wizardMessageLogger, IParametersDescriptionProviderFactory parametersDescriptionProviderFactory,
            IProjectFileLoader projectFileLoader, IComponentScopeManager<IWizardStep> componentScopeManager, IViewManager viewManager,
            Workspace workManager, IEventAggregator eventAggregator, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.DownloadAllParameters, loggerManager)
        {
            m_configurationDownloaderService = configurationDownloaderService;
            _configurationManager = configurationManager;
            m_wizardMessageLogger = wizardMessageLogger;
            _parametersDescriptionProviderFactory = parametersDescriptionProviderFactory;
            _projectFileLoader = projectFileLoader;
            _componentScopeManager = componentScopeManager;
            m_viewManager = viewManager;
            _workManager = workManager;
            Initialize(eventAggregator);
        }

        /// <summary>
        /// If the user declines the confirmation, the method returns before any status, log or step
        /// is touched.
        /// </summary>
        public override void Execute(object parameter)
        {            
            if (!_workManager.UIService.Confirm(Translator.Translate(ResLibraryKeys.CMD_DOWNLOAD_SUCCESS),
                                                Translator.Translate(ResLibraryKeys.COMMON_TITLE)))
                return;

            // The measured time spans everything after confirmation, including the dialog refresh
            // and the file save, not only the download.
            var downloadTimeWatch = Stopwatch.StartNew();

            _workManager.ShowStatus(string.Empty);
            // Clearing the logger first means the Any() check below reflects only messages logged
            // during this run.
            m_wizardMessageLogger.Clear();

            InitializeSteps();

            // Download all the configurations of the _configurationManager
            DownloadAllConfigurationItems();

            // Reset the commission activities steps and messages logs
            ResetWorkspaceFromCurrentSteps();

            // Display the trace log messages, if there is any
            ShowTraceMessagesView();

            // The message list view is opened only when this run produced messages; otherwise it
            // is left as it is.
            if (m_wizardMessageLogger.Any())
            {
                m_viewManager.ShowView(Translator.Translate(ResLibraryKeys.ViewKey.MessageListViewUri));
            }

            // The project is saved even when messages were logged during the download.
            _projectFileLoader.SaveProjectToFile(_workManager.ProjectManager.CurrentFile);

            downloadTimeWatch.Stop();
            m_loggerManager.LogInformation("Download All: Time taken to do the populate: ({0})", downloadTimeWatch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Downloads every configuration of the configuration manager, ordered by the steps that own its items
        /// </summary>
        private void DownloadAllConfigurationItems()
        {
            // Built once per run and shared by every configuration, so each sort below uses the
            // same step order.
            List<IWizardStep> stepsOrder = _workManager.Navigator.RootSteps.Descendants(step => step.SubSteps).ToList();

            m_loggerManager.DebugLog("Download All: Number of configurations: {0}", _configurationManager.GetAll().Count());

            foreach (IConfiguration configuration in _configurationManager.GetAll())
            {
                // Items whose owner is not in the list get index -1 and sort first, and OrderBy is
                // stable, so ties keep their original order. For example, with steps [A, B, C] and
                // items owned by C, A and an unlisted step, the order becomes unlisted (-1), A
                // (0), C (2). An owner that is not an IWizardStep makes the cast throw.
                List<ConfigurationItem> items = configuration.OrderBy(item => stepsOrder.IndexOf((IWizardStep)item.Owner)).ToList();
                // A non-string DeviceType value makes this cast throw; the string chooses the
                // provider below.
                string deviceType = (string)configuration["DeviceType"].Value;

                // Select the Parameters and its corresponding IDescriptionProvider
                IParametersDescriptionProvider provider = _parametersDescriptionProviderFactory.Get(deviceType);

                // The injected downloader service is passed in, so DownloadConfigurationItems
                // itself depends only on its arguments.
                DownloadConfigurationItems(m_configurationDownloaderService, items, provider);
            }
        }

        /// <summary>
        /// Downloads all the configuration items with its corresponding IDescriptionProvider object
        /// </summary>
        internal void DownloadConfigurationItems(IConfigurationDownloaderService configDownloader, IEnumerable<ConfigurationItem> config, IParametersDescriptionProvider provider)
        {
            // The same mapping is used both for the diagnostic lookup below and for the actual
            // download.
            var mapping = ConfigurationHelper.GetMapping(config);

            /* START: DEBUG LOGGING */
            var channelName = config.Where(item => item.Name == ResLibraryKeys.Parameter.CONTROL_COMM_CHANNEL_NAME)
                .Select(item => item.Value)
                .DefaultIfEmpty()
                .Single();
            // The query above yields null when no item has the channel-name key and throws when
            // more than one does. A blank result becomes "Not found", and that text is then what
            // the address matching runs against.
            if (string.IsNullOrWhiteSpace(channelName)) channelName = "Not found";

            // Matches in both directions, so a channel name that contains either the key or the
            // value of a mapping address counts as a hit. When more than one address matches, the
            // first one is logged.
            var channelKnobEnabled =
                mapping.Addresses.Where(q => channelName.Contains(q.Key) || channelName.Contains(q.Value))
                    .Select(v => v.Value)
                    .DefaultIfEmpty()
                    .First();

            // The address value found, or "Not found", is only logged and is never passed on.
            if (string.IsNullOrWhiteSpace(channelKnobEnabled)) channelKnobEnabled = "Not found";

            // Nothing in this logging block changes the mapping or items handed to the downloader,
            // which gets the real-time and file IO options combined.
            m_loggerManager.LogInformation(
                string.Format("Channel Name: {0} -> Channel Knob Enabled: {1}", channelName, channelKnobEnabled));
            /* END: DEBUG LOGGING */

            configDownloader.Download(mapping, config, DownloadOptions.RealTime | DownloadOptions.FileIO, provider);
        }

        #region PubSubEvents

        // Connect, Disconnect events of UI service layer
        protected DeviceConnectedEvent m_deviceConnectedEvent;
        /// <summary>
        /// The event references are kept so Dispose can unsubscribe the same handlers that
        /// Initialize registered.
        /// </summary>
        protected DeviceDisconnectedEvent m_deviceDisconnectedEvent;
        protected ProjectLoadedEvent m_projectLoadedEvent;

        /// <summary>
        /// Each unsubscribe is guarded, so a field that was never assigned is simply skipped before
        /// base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (null != m_deviceConnectedEvent)
                m_deviceConnectedEvent.Unsubscribe(OnConnectionStatusChanged);
            if (null != m_deviceDisconnectedEvent)
                m_deviceDisconnectedEvent.Unsubscribe(OnConnectionStatusChanged);
            if (null != m_projectLoadedEvent)
                m_projectLoadedEvent.Unsubscribe(OnProjectLoadedEvent);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Both connect and disconnect events come here. The command is enabled only while
        /// connected and with a project loaded; for example, connected with no current project
        /// gives false.
        /// </summary>
        private void OnConnectionStatusChanged(ConnectionStatus connectionStatus)
        {
            CanExecute = connectionStatus.IsConnected && HasCurrentProject;
        }

        private void Initialize(IEventAggregator eventAggregator)
        {
            m_deviceDisconnectedEvent = eventAggregator.GetEvent<DeviceDisconnectedEvent>();
            // ThreadOption.UIThread makes the handlers, and therefore the CanExecute updates, run
            // on the UI thread.
            m_deviceDisconnectedEvent.Subscribe(OnConnectionStatusChanged, ThreadOption.UIThread);

            m_deviceConnectedEvent = eventAggregator.GetEvent<DeviceConnectedEvent>();
            m_deviceConnectedEvent.Subscribe(OnConnectionStatusChanged, ThreadOption.UIThread);

            m_projectLoadedEvent = eventAggregator.GetEvent<ProjectLoadedEvent>();
            m_projectLoadedEvent.Subscribe(OnProjectLoadedEvent, ThreadOption.UIThread);
        }

        private void OnProjectLoadedEvent(ProjectInfo projectInfo)
        {
            // Only connectivity is checked here, because a project has just been loaded.
            CanExecute = IsConnectedToDevice;
        }

        #endregion

        #region UI and Services
        private readonly IConfigurationDownloaderService m_configurationDownloaderService;
        private readonly IConfigurationManager _configurationManager;
        private readonly IWizardMessageLogger m_wizardMessageLogger;
        private readonly IParametersDescriptionProviderFactory _parametersDescriptionProviderFactory;

        private readonly IProjectFileLoader _projectFileLoader;
        private readonly IComponentScopeManager<IWizardStep> _componentScopeManager;

        private readonly IViewManager m_viewManager;
        private readonly Workspace _workManager;

        private bool IsConnectedToDevice
        {
            // The connectivity service is resolved from the workspace context on every read rather
            // than held in a field.
            get { return _workManager.Context.Resolve<IDriveConnectivityService>().IsConnectedToDevice; }
        }

        private bool HasCurrentProject
        {
            get { return _workManager.ProjectManager.CurrentProject != null; }
        }

        /// <summary>
        /// Initializes all the created steps
        /// </summary>
        private void InitializeSteps()
        {
            m_loggerManager.DebugLog("Re-initializing the steps...");

            // Every step of every created scope is initialized before the download, so the
            // download runs against freshly initialized steps.
            _componentScopeManager.GetAllCreated()
                .ForEach(scope => scope
                                    .ForEach(step => step.Initialize()));
        }

        /// <summary>
        /// Resets the steps based on the current state of the project
        /// </summary>
        private void ResetWorkspaceFromCurrentSteps()
        {
            m_loggerManager.DebugLog("Reset the messages...");

            foreach (IComponentScope<IWizardStep> scope in _componentScopeManager.GetAllCreated())
            {
                foreach (IWizardStep step in scope)
                {
                    // Uncompleted steps are applied, and any other state only has its state
                    // re-evaluated.
                    if (step.State == WizardStepState.Uncompleted)
                        step.Apply();
                    else
                        step.RefreshState();
                }

                // Refresh runs after the whole scope has been applied or re-evaluated, so each
                // step refreshes against its siblings' final state.
                scope.ForEach(step => step.Refresh());
            }
        }
        private void ShowTraceMessagesView()
        {
            // SingleOrDefault throws if more than one such dialog is open; with none it returns
            // null and the refresh is skipped.
            var viewsToClose = _workManager.Views.OfType<ActualParametersDialog>().SingleOrDefault();
            viewsToClose?.RefreshData();

            var msgListView = _workManager.Views.OfType<MessageListDialog>().SingleOrDefault();

            // The open message dialog receives an array snapshot of the current messages; if no
            // such dialog is open, nothing is updated here.
            if (msgListView != null)
                msgListView.Messages = m_wizardMessageLogger.Messages.ToArray();
        }
        #endregion
    }
}
