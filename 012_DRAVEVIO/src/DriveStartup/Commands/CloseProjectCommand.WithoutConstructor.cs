using System;
using System.Linq;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Command to close the current open document.
    /// </summary>
    public class CloseProjectCommand : ProjectCommand
    {
        /// <summary>
        /// Executes the action that closes the current project.
        /// </summary>
        /// <param name="ifSave">If False, close the project without saving it; otherwise make sure the project is saved before closing it.</param>
        public override void Execute(object ifSave)
        {
            LogUsage(ifSave);
            // Only an explicit false skips the save check; null or true both go through
            // EnsureSavedProject. A non-bool argument throws InvalidCastException here.
            if (ifSave != null && !(bool)ifSave)
            {
                UnloadCurrentProject();
                return;
            }

            // The project is unloaded only when EnsureSavedProject returns true; on false it stays
            // open.
            if (EnsureSavedProject())
            {
                UnloadCurrentProject();
            }
        }

        private void UnloadCurrentProject()
        {
            m_workspace.ProjectManager.UnloadProject();
        }

        /// <summary>
        /// Unsubscribes from the project events and releases the resources used by the
        /// <see cref="CloseProjectCommand"/>.
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Each event is null if SetEventAggregator never ran, so unsubscribe only what was
            // subscribed.
            if (m_projectLoadedEvent != null)
            {
                m_projectLoadedEvent.Unsubscribe(OnProjectLoadedEvent);
            }

            if (m_projectUnloadedEvent != null)
            {
                m_projectUnloadedEvent.Unsubscribe(OnProjectUnloadedEvent);
            }

            base.Dispose(disposing);
        }

        void OnProjectLoadedEvent(ProjectInfo info)
        {
            // Enables closing once a project is loaded; the unloaded event turns it off again.
            CanExecute = true;
        }

        void OnProjectUnloadedEvent(ProjectInfo info)
        {
            CanExecute = false;
        }

        /// <summary>
        /// Subscribes to the project loaded and unloaded events.
        /// </summary>
        /// <param name="aggregator">The aggregator.</param>
        private void SetEventAggregator(Microsoft.Practices.Prism.PubSubEvents.IEventAggregator aggregator)
        {
            m_projectLoadedEvent = aggregator.GetEvent<ProjectLoadedEvent>();
            // Handlers run on the UI thread, so CanExecute changes are raised where command-bound
            // controls live.
            m_projectLoadedEvent.Subscribe(OnProjectLoadedEvent, ThreadOption.UIThread);
            m_projectUnloadedEvent = aggregator.GetEvent<ProjectUnloadedEvent>();
            m_projectUnloadedEvent.Subscribe(OnProjectUnloadedEvent, ThreadOption.UIThread);
        }
    }
}
