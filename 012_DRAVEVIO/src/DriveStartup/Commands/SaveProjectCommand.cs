using System;
using System.Windows.Forms;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Command for saving the current project to a file.
    /// </summary>
    public class SaveProjectCommand : ProjectCommand
    {
        public SaveProjectCommand(Workspace workspace, IProjectFileLoader projectFileLoader, IEventAggregator eventAggregator, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.SaveProject, workspace, projectFileLoader, loggerManager)
        {
            SubscribeToProjectEvents(eventAggregator);
        }

        /// <summary>
        /// Created on first use and reused for every later save, so the user's last folder and file
        /// name carry over between saves; released in Dispose.
        /// </summary>
        private SaveFileDialog m_saveProjectDlg;

        private SaveFileDialog saveProjectDlg
        {
            get
            {
                if (m_saveProjectDlg == null)
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.DefaultExt = "";
                    saveFileDialog.Filter = ProjectFileFilter;
                    m_saveProjectDlg = saveFileDialog;
                }
                return m_saveProjectDlg;
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The path of the file to save to, or null to ask the user for one.</param>
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            // Stops before any path is asked for or written when EnsureSavedProject returns false.
            if (!EnsureSavedProject())
            {
                return;
            }

            // A non-string parameter throws InvalidCastException here; null and empty both lead to
            // the dialog.
            string filePath = (string)parameter;
            if (string.IsNullOrEmpty(filePath))
            {
                // Cancelling the dialog ends the command without saving and without an error.
                if (saveProjectDlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                filePath = saveProjectDlg.FileName;
            }

            m_projectFileLoader.SaveProjectToFile(filePath);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="SaveProjectCommand"/> object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> to release both managed and unmanaged resources;
        /// <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Each event is unsubscribed only if it was fetched, so disposing a command that never
            // subscribed does not fail.
            if (m_projectLoadedEvent != null)
            {
                m_projectLoadedEvent.Unsubscribe(OnProjectLoaded);
            }

            if (m_projectUnloadedEvent != null)
            {
                m_projectUnloadedEvent.Unsubscribe(OnProjectUnloaded);
            }

            if (m_saveProjectDlg != null)
            {
                m_saveProjectDlg.Dispose();
                // Cleared so a second Dispose call skips the dialog.
                m_saveProjectDlg = null;
            }

            base.Dispose(disposing);
        }

        private void OnProjectLoaded(ProjectInfo projectInfo)
        {
            CanExecute = true;
        }

        private void OnProjectUnloaded(ProjectInfo projectInfo)
        {
            CanExecute = false;
        }

        private void SubscribeToProjectEvents(IEventAggregator eventAggregator)
        {
            m_projectLoadedEvent = eventAggregator.GetEvent<ProjectLoadedEvent>();
            // Handlers run on the UI thread, so CanExecute changes reach bound controls from the
            // thread that owns them.
            m_projectLoadedEvent.Subscribe(OnProjectLoaded, ThreadOption.UIThread);
            m_projectUnloadedEvent = eventAggregator.GetEvent<ProjectUnloadedEvent>();
            m_projectUnloadedEvent.Subscribe(OnProjectUnloaded, ThreadOption.UIThread);
        }
    }
}
