/*
 * Forwards device connect and disconnect events and project load and unload events to whichever of
 * four injected strategy objects is current. After each event it asks that strategy which strategy
 * should handle the next event, and switches to it. Initialize picks the starting strategy from
 * whether the workspace's project manager reports a project, and only then subscribes the four
 * handlers to the event aggregator; Dispose unsubscribes them. Every handler reads
 * currentlyRunningStrategy, so Initialize must run before any event arrives. The result is a state
 * machine in which each state names its own successor.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using System;
using System.Windows.Forms;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Handlers
{
    /// <summary>
    /// Handler for drive connection and project status events.
    /// </summary>
    public partial class DCConnectionStatusChangedHandler : IDisposable
    {
        /// <summary>
        /// Hold a reference for currently running strategy.
        /// </summary>
        protected IConnectionAndProjectHandlingStrategy currentlyRunningStrategy;
        /// <summary>
        /// Event aggregator used for pub/sub.
        /// </summary>
        protected IEventAggregator m_eventAggregator;
        /// <summary>
        /// The four strategies are created elsewhere and injected; switching only changes which of
        /// these instances is current, and never creates a new strategy object.
        /// </summary>
        protected FirstTimeConnectionStrategyWithoutProject m_firstTimeConnectionStrategyWithoutProject;
        protected FirstTimeConnectionStrategyWithProject m_firstTimeConnectionStrategyWithProject;
        protected SecondTimeConnectionStrategyWithoutProject m_secondTimeConnectionStrategyWithoutProject;
        protected SecondTimeConnectionStrategyWithProject m_secondTimeConnectionStrategyWithProject;
        /// <summary>
        /// Read only by HasLastProject, and only when Initialize picks the starting strategy.
        /// </summary>
        private readonly Workspace m_Workspace;

        public DCConnectionStatusChangedHandler(IEventAggregator eventAggregator, Workspace workspace,
            FirstTimeConnectionStrategyWithProject firstTimeConnectionStrategyWithProject,
            FirstTimeConnectionStrategyWithoutProject firstTimeConnectionStrategyWithoutProject,
            SecondTimeConnectionStrategyWithProject secondTimeConnectionStrategyWithProject,
            SecondTimeConnectionStrategyWithoutProject secondTimeConnectionStrategyWithoutProject)
        {
            // Its place before the field assignments does not matter, because it only clears the
            // current strategy and touches none of the injected fields.
            InitializeStrategies();
            m_eventAggregator = eventAggregator;
            m_Workspace = workspace;
            m_firstTimeConnectionStrategyWithProject = firstTimeConnectionStrategyWithProject;
            m_firstTimeConnectionStrategyWithoutProject = firstTimeConnectionStrategyWithoutProject;
            m_secondTimeConnectionStrategyWithProject = secondTimeConnectionStrategyWithProject;
            m_secondTimeConnectionStrategyWithoutProject = secondTimeConnectionStrategyWithoutProject;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The current strategy reacts to the event first and is only then asked for its successor;
        /// in the reverse order, the newly chosen strategy would handle an event meant for the old
        /// one.
        /// </summary>
        public void HandleDeviceConnected(ConnectionStatus connectionStatus)
        {
            currentlyRunningStrategy.HandleDeviceConnected(connectionStatus);
            UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(connectionStatus);
        }

        public void HandleDeviceDisconnected(ConnectionStatus connectionStatus)
        {
            currentlyRunningStrategy.HandleDeviceDisconnected(connectionStatus);
            UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(connectionStatus);
        }

        public void HandleProjectLoaded(ProjectInfo project)
        {
            currentlyRunningStrategy.HandleProjectLoaded(project);
            UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(project);
        }

        public void HandleProjectUnloaded(ProjectInfo project)
        {
            currentlyRunningStrategy.HandleProjectUnloaded(project);
            // Null is passed instead of the unloaded project, so the strategy chooses its
            // successor as if no project is present.
            UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(null);
        }

        /// <summary>No strategy runs until Initialize picks one from the project state.</summary>
        private void InitializeStrategies()
        {
            currentlyRunningStrategy = null;
        }

        /// <summary>
        /// Call once after construction and before any event is published, because the Handle
        /// methods use currentlyRunningStrategy without a null check.
        /// </summary>
        public void Initialize()
        {
            // For example, when IsProjectPresent is false the handler starts in
            // FirstTimeConnectionStrategyWithoutProject.
            if (HasLastProject())
            {
                currentlyRunningStrategy = m_firstTimeConnectionStrategyWithProject;
            }
            else
            {
                currentlyRunningStrategy = m_firstTimeConnectionStrategyWithoutProject;
            }
            // Subscribing last means no event can reach a handler before a strategy has been
            // chosen.
            SubscribeToStatusChangedEvents(m_eventAggregator);
        }

        protected void Dispose(bool disposing)
        {
            // Only detaches the four handlers, whatever the disposing flag says; the strategies
            // and the aggregator are left as they are.
            UnsubscribeFromStatusChangedEvents(m_eventAggregator);
        }

        private bool HasLastProject()
        {
            return m_Workspace.ProjectManager.IsProjectPresent;
        }

        /// <summary>
        /// Maps the enum value returned by a strategy onto the matching injected instance.
        /// </summary>
        private void SetCurrentlyRunningStrategy(ConnectionAndProjectHandlingStrategyEnum strategyEnum)
        {
            switch (strategyEnum)
            {
                case ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithoutProject:
                    currentlyRunningStrategy = m_firstTimeConnectionStrategyWithoutProject;
                    break;
                case ConnectionAndProjectHandlingStrategyEnum.FirstTimeConnectionStrategyWithProject:
                    currentlyRunningStrategy = m_firstTimeConnectionStrategyWithProject;
                    break;
                case ConnectionAndProjectHandlingStrategyEnum.SecondTimeConnectionStrategyWithoutProject:
                    currentlyRunningStrategy = m_secondTimeConnectionStrategyWithoutProject;
                    break;
                case ConnectionAndProjectHandlingStrategyEnum.SecondTimeConnectionStrategyWithProject:
                    currentlyRunningStrategy = m_secondTimeConnectionStrategyWithProject;
                    break;
                // Any value not listed above falls back to the first-time strategy without a
                // project.
                default:
                    currentlyRunningStrategy = m_firstTimeConnectionStrategyWithoutProject;
                    break;
            }
        }

        /// <summary>
        /// Subscribes the handlers to the given event aggregator
        /// </summary>
        /// <param name="eventAggregator"></param>
        private void SubscribeToStatusChangedEvents(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<DeviceConnectedEvent>().Subscribe(HandleDeviceConnected);
            eventAggregator.GetEvent<DeviceDisconnectedEvent>().Subscribe(HandleDeviceDisconnected);
            eventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(HandleProjectLoaded);
            eventAggregator.GetEvent<ProjectUnloadedEvent>().Subscribe(HandleProjectUnloaded);
        }

        /// <summary>
        /// Unsubscribes the handlers from the given event aggregator
        /// </summary>
        /// <param name="eventAggregator"></param>
        private void UnsubscribeFromStatusChangedEvents(IEventAggregator eventAggregator)
        {
            // A null aggregator makes unsubscribing a no-op instead of a throw.
            if (eventAggregator == null)
            {
                return;
            }

            // Each event is fetched and null-checked separately, so a missing event does not stop
            // the remaining handlers from being unsubscribed.
            DeviceConnectedEvent deviceConnectedEvent = eventAggregator.GetEvent<DeviceConnectedEvent>();
            if (deviceConnectedEvent != null)
            {
                deviceConnectedEvent.Unsubscribe(HandleDeviceConnected);
            }

            DeviceDisconnectedEvent deviceDisconnectedEvent = eventAggregator.GetEvent<DeviceDisconnectedEvent>();
            if (deviceDisconnectedEvent != null)
            {
                deviceDisconnectedEvent.Unsubscribe(HandleDeviceDisconnected);
            }

            ProjectLoadedEvent projectLoadedEvent = eventAggregator.GetEvent<ProjectLoadedEvent>();
            if (projectLoadedEvent != null)
            {
                projectLoadedEvent.Unsubscribe(HandleProjectLoaded);
            }

            ProjectUnloadedEvent projectUnloadedEvent = eventAggregator.GetEvent<ProjectUnloadedEvent>();
            if (projectUnloadedEvent != null)
            {
                projectUnloadedEvent.Unsubscribe(HandleProjectUnloaded);
            }
        }

        private void UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(ConnectionStatus connectionStatus)
        {
            // Passes the new connection status with a null project; the strategy's answer, for
            // example SecondTimeConnectionStrategyWithProject, becomes the current strategy for
            // the next event.
            ConnectionAndProjectHandlingStrategyEnum currentlyRunningStrategyEnum = currentlyRunningStrategy.UpdateCurrentlyRunningStrategyAfterConnectionStatusChanged(connectionStatus, null);
            SetCurrentlyRunningStrategy(currentlyRunningStrategyEnum);
        }

        private void UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(ProjectInfo project)
        {
            // Mirrors the connection case with the arguments swapped: a null connection status,
            // plus the loaded project, or null after an unload.
            ConnectionAndProjectHandlingStrategyEnum currentlyRunningStrategyEnum = currentlyRunningStrategy.UpdateCurrentlyRunningStrategyAfterProjectStatusChanged(null, project);
            SetCurrentlyRunningStrategy(currentlyRunningStrategyEnum);
        }
    }
}
