using System;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Base class for Parameter Comparer commands
    /// </summary>
    public abstract class BaseCommand : Command
    {
        protected BaseCommand(string commandId, Workspace workspace, IDSLoggerManager loggerManager)
            : base(commandId, loggerManager)
        {
            Workspace = workspace;
        }

        #region Protected Properties

        /// <summary>
        /// The Parameter Comparer's workspace object
        /// </summary>
        protected Workspace Workspace
        {
            get;
            private set;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Ensures the changes made in the table are saved
        /// </summary>
        /// <returns>True if the action could be continued, and false if the changes were canceled or could not be saved</returns>
        /// <remarks>
        /// If there is nothing to save, true is returned.
        /// Otherwise, the method asks the user whether the changes should be saved. If the answer is
        /// yes, the SaveChanges method is invoked, and true is returned unless the save fails.
        /// If the answer is no, true is also returned.
        /// If the changes are cancelled, false is returned.
        /// </remarks>
        protected bool EnsureSavedChanges()
        {
            // Save being disabled means no undo or redo history is pending, so there is nothing to
            // lose and the caller may proceed.
            if (!Workspace.Commands.GetCommand<SaveChangesCommand>().CanExecute)
                return true;

            DialogResult h = MessageBox.Show(GetString(5736), GetString(2938), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // Cancel stops the caller, and so does a failed save; choosing No discards nothing
            // here but still lets the action continue.
            if (h == DialogResult.Cancel)
                return false;
            if (h == DialogResult.Yes)
            {
                SaveChanges();
                // A failed save leaves Save enabled.
                if (Workspace.Commands.GetCommand<SaveChangesCommand>().CanExecute)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Refreshes the Parameter Comparer view
        /// </summary>
        protected void RefreshView()
        {
            Workspace.Shell.ComparisonResultsTable.Refresh();
            Workspace.Shell.MarkerBar.Repaint();
        }

        /// <summary>
        /// Saves the changes made in the comparison results table
        /// </summary>
        /// <remarks>
        /// This method commits the changes made in the target parameter set,
        /// and disables the save changes command.
        /// </remarks>
        protected void SaveChanges()
        {
            try
            {
                Workspace.Shell.Target.CommitChanges();
                // Reached only when the commit did not throw, so save stays enabled after a failed
                // commit.
                Workspace.Commands.GetCommand<SaveChangesCommand>().CanExecute = false;
            }
            catch (Exception e)
            {
                m_loggerManager.LogInformation(GetString(5890));
                // The stack trace can be null for an exception that was never thrown, hence the
                // empty fallback.
                m_loggerManager.LogInformation(e.StackTrace ?? "");
                MessageBox.Show(e.Message, GetString(5992), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Updates the commands' execution status according to the situation
        /// </summary>
        protected void UpdateCommandsExecution()
        {
            Workspace.Commands.GetCommand<UndoCommand>().CanExecute = Workspace.ActionManager.CanUndo;
            Workspace.Commands.GetCommand<RedoCommand>().CanExecute = Workspace.ActionManager.CanRedo;
            // Save is enabled whenever any history exists in either direction, so undoing every
            // step still leaves the changes saveable.
            Workspace.Commands.GetCommand<SaveChangesCommand>().CanExecute = Workspace.ActionManager.CanUndo || Workspace.ActionManager.CanRedo;
        }
        #endregion

        #region Private Static Methods

        /// <summary>
        /// Gets the text stored under the given identifier
        /// </summary>
        protected static string GetString(int id)
        {
            return (string)ldrc8HVAF7ZeT8OnTu.OMBY5dJS1IEdks0HYI.CJFKpfB6T2(id);
        }

        #endregion
    }
}
