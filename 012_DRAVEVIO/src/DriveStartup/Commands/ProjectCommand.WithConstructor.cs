using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Base class for handling the event fired by the ribbon UI. 
    /// Used by all commands that open, close or save projects.
    /// </summary>
    public abstract class ProjectCommand : Command
    {
        protected readonly Workspace m_workspace;
        protected readonly IProjectFileLoader m_projectFileLoader;
        protected ProjectLoadedEvent m_projectLoadedEvent;
        protected ProjectUnloadedEvent m_projectUnloadedEvent;

        protected ProjectCommand(string commandId, Workspace workspace, IProjectFileLoader projectFileLoader, IDSLoggerManager loggerManager)
            : base(commandId, loggerManager)
        {
            m_workspace = workspace;
            m_projectFileLoader = projectFileLoader;
        }

        /// <summary>
        /// Determines whether the project is opened
        /// </summary>
        /// <value>
        /// <c>true</c> if the project is opened;
        /// otherwise, <c>false</c>.
        /// </value>
        public bool IsProjectOpened
        {
            get
            {
                return Workspace.ProjectManager.IsProjectPresent;
            }
        }

        /// <summary>
        /// Gets the project file filter.
        /// </summary>
        protected static string ProjectFileFilter
        {
            get
            {
                // The translated filter takes the product name as argument 0 and the project file
                // extension as argument 1.
                return string.Format(Translator.Translate("STR_ProjectFileFilter"), Branding.ProductName, DSConstants.ConfigurationFileExtension);
            }
        }

        /// <summary>
        /// Gets the workspace
        /// </summary>
        protected Workspace Workspace
        {
            get
            {
                return m_workspace;
            }
        }

        /// <summary>
        /// Ensures the saved project by checking the current step if cancellation is possible
        /// </summary>
        /// <returns></returns>
        protected bool EnsureSavedProject()
        {
            // With no project or no current step, nothing needs saving and closing may go on.
            if (IsProjectOpened)
            {
                if (Workspace.Navigator.CurrentStep != null)
                {
                    // The save question is asked only when the current step allows cancellation;
                    // otherwise closing goes on without asking.
                    if (Workspace.Navigator.CurrentStep.CanCancel)
                    {
                        var result = MessageBox.Show(Translator.Translate("STR_ProjectSaveQuestion"), Translator.Translate("STR_Confirmation"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (result == DialogResult.No)
                        {
                            // No means discard the changes and continue.
                            return true;
                        }
                        else if (result == DialogResult.Yes)
                        {
                            // Yes saves and then falls through to return true; a failed save
                            // throws out of this method instead.
                            SaveCurrentProject();
                        }
                        else if (result == DialogResult.Cancel)
                        {
                            // Cancel is the only answer that stops the caller from closing the
                            // project.
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Saves current project to file
        /// </summary>
        protected void SaveCurrentProject()
        {
            // Saving is skipped when no project is present, so this method can be called at any
            // time.
            if (Workspace.ProjectManager.IsProjectPresent)
            {
                m_projectFileLoader.SaveProjectToFile(Workspace.ProjectManager.CurrentFile);
            }
        }
    }
}
