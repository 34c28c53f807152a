using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Represents a project command.
    /// </summary>
    public abstract partial class ProjectCommand : Command
    {
        /// <summary>
        /// Indicates whether a project is open.
        /// </summary>
        public bool IsProjectOpened => m_workspace.ProjectManager.IsProjectPresent;

        /// <summary>
        /// A project file filter for loading/saving
        /// </summary>
        protected static string ProjectFileFilter => string.Format(Translator.Translate(Strings.Projectfilter_text_format),
            Branding.ProductName, Strings.FilterMask_Text);

        /// <summary>
        /// Records a workspace object.
        /// </summary>
        protected Workspace Workspace => m_workspace;

        /// <summary>
        /// Asks the user if he/she wants to save the open project.
        /// </summary>
        /// <returns><c>false</c> if the user cancels the question.</returns>
        protected bool EnsureSavedProject()
        {
            if (!IsProjectOpened)
            {
                return true;
            }

            // A missing step, or one that cannot be cancelled, closes the project without asking
            // to save.
            if (m_workspace.Navigator.CurrentStep == null
                 || !m_workspace.Navigator.CurrentStep.CanCancel)
            {
                return true;
            }

            DialogResult result = MessageBox.Show(Translator.Translate(Strings.Closeproject_dialog_text),
                Translator.Translate(Strings.Closeproject_dialog_title), MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            // Only Cancel stops the close; Yes saves first, while No or any other result lets the
            // close go ahead unsaved.
            if (result == DialogResult.Cancel)
            {
                return false;
            }

            if (result == DialogResult.Yes)
            {
                // The save goes to the project's current file and returns true right after, so a
                // failing save throws out of this method instead of returning.
                SaveCurrentProject();
                return true;
            }

            if (result == DialogResult.No)
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// Saves the current project
        /// </summary>
        protected void SaveCurrentProject()
        {
            // With no project open nothing is saved and no error is raised.
            if (m_workspace.ProjectManager.IsProjectPresent)
            {
                m_projectFileLoader.SaveProjectToFile(m_workspace.ProjectManager.CurrentFile);
            }
        }
    }
}
