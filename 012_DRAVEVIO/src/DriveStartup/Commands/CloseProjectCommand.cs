/*
 * Closes the current project, by default after making sure it is saved, and keeps its own
 * availability in step with project load and unload events. The constructor subscribes two
 * handlers that switch CanExecute on and off, and Dispose removes those subscriptions before base
 * disposal.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Commands
{
    public class CloseProjectCommand : ProjectCommand
    {
        public CloseProjectCommand(Workspace workspace, IProjectFileLoader projectFileLoader, IEventAggregator eventAggregator, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.CloseProject, workspace, projectFileLoader, loggerManager)
        {
            Commands_EventAggregatorLoaded(eventAggregator);
        }

        public override void Execute(object ifSave)
        {
            LogUsage(ifSave);
            // A null argument counts as a request to save, so only an explicit false skips the
            // save step; a non-null, non-bool argument fails the cast.
            if (ifSave == null || (bool)ifSave)
            {
                // When EnsureSavedProject returns false, the project is left loaded.
                if (!EnsureSavedProject())
                {
                    return;
                }
            }
            UnloadProject();
        }

        protected override void Dispose(bool disposing)
        {
            // Removing the handlers stops a disposed command from changing CanExecute on later
            // load or unload events.
            if (m_projectLoadedEvent != null)
            {
                m_projectLoadedEvent.Unsubscribe(projectLoadedHandler);
            }
            if (m_projectUnloadedEvent != null)
            {
                m_projectUnloadedEvent.Unsubscribe(projectUnloadedHandler);
            }
            base.Dispose(disposing);
        }

        private void UnloadProject()
        {
            m_workspace.ProjectManager.UnloadProject();
        }

        private void projectLoadedHandler(ProjectInfo projectInfo)
        {
            CanExecute = true;
        }

        private void projectUnloadedHandler(ProjectInfo projectInfo)
        {
            CanExecute = false;
        }

        private void Commands_EventAggregatorLoaded(IEventAggregator eventAggregator)
        {
            m_projectLoadedEvent = eventAggregator.GetEvent<ProjectLoadedEvent>();
            // ThreadOption.UIThread runs the handlers on the UI thread, so CanExecute is only
            // changed there.
            m_projectLoadedEvent.Subscribe(projectLoadedHandler, ThreadOption.UIThread);

            m_projectUnloadedEvent = eventAggregator.GetEvent<ProjectUnloadedEvent>();
            m_projectUnloadedEvent.Subscribe(projectUnloadedHandler, ThreadOption.UIThread);
        }
    }

}
