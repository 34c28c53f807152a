/*
 * Saves the loaded project to a file, taking the path from the command parameter or, when that is
 * empty, from a save dialog the user must confirm. Loading a project enables the command and
 * unloading disables it, with both handlers run on the UI thread. InitializeComponent must
 * subscribe before those events can toggle CanExecute, and Dispose unsubscribes the same handlers
 * and releases the dialog.
 */
using System;
using DRAVEVIO.DriveStartup.CommonUtils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows.Forms;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Commands
{
    public class SaveProjectCommand : ProjectCommand
    {
        private SaveFileDialog m_saveFileDialog;

        public override void Execute( object parameter )
        {
            string projectFile = null;

            LogUsage( parameter );

            // Stops before any path is chosen when EnsureSavedProject reports false.
            if( !EnsureSavedProject() )
            {
                return;
            };
            // The parameter must be null or a string, and a null or empty path falls through to
            // the dialog.
            projectFile = (string)parameter;
            if( string.IsNullOrEmpty( projectFile ) )
            {
                var dialog = GetSaveDialog();
                // Cancelling the dialog returns without saving and without error.
                if( dialog.ShowDialog() != DialogResult.OK )
                {
                    return;
                }
                projectFile = (string)dialog.FileName;
            }
            (DriveContext as IProjectFileLoader).SaveProjectToFile(projectFile);
        }

        /// <summary>
        /// Creates the dialog once and reuses it on later calls, so its settings persist until
        /// Dispose clears the field.
        /// </summary>
        private SaveFileDialog GetSaveDialog()
        {
            if ( null == m_saveFileDialog )
            {
                m_saveFileDialog = new SaveFileDialog();

                m_saveFileDialog.DefaultExt = Constants.ProjectFileExtension;
                m_saveFileDialog.Filter = ProjectFileFilter;
            }

            return m_saveFileDialog;
        }

        protected override void Dispose( bool disposing )
        {
            if ( null != m_projectLoadedEvent )
            {
                m_projectLoadedEvent.Unsubscribe(ProjectLoadedHandler);
            }

            if ( null != m_projectUnloadedEvent )
            {
                m_projectUnloadedEvent.Unsubscribe(ProjectUnloadedHandler);
            }
            if(null != m_saveFileDialog)
            {
                m_saveFileDialog.Dispose();
                // Nulling the field lets a later GetSaveDialog call build a new dialog instead of
                // returning the disposed one.
                m_saveFileDialog = null;
            }

            base.Dispose(disposing);
        }
                
        private void ProjectLoadedHandler(ProjectInfo pi)
        {
            // Execute means "Save As..." which should always be enabled, regardless of changes to the project.
            // User can hit cancel in the save dialog.

            CanExecute = true;
        }

        private void ProjectUnloadedHandler(ProjectInfo obj)
        {
            // project was unloaded, can not do save as...

            CanExecute = false;
        }

        #region Initialization

        private void InitializeComponent(IEventAggregator ea)
        {
            m_projectUnloadedEvent = ea.GetEvent<ProjectUnloadedEvent>();
            m_projectLoadedEvent = ea.GetEvent<ProjectLoadedEvent>();

            m_projectUnloadedEvent.Subscribe(ProjectUnloadedHandler, ThreadOption.UIThread);
            m_projectLoadedEvent.Subscribe(ProjectLoadedHandler, ThreadOption.UIThread);
        }

        #endregion
    }
}
