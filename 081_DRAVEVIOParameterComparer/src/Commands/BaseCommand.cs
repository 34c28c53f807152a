using DRAVEVIO.DriveStartup.Commands;
using System;
using System.Windows.Forms;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public abstract class BaseCommand : Command
    {
        protected Workspace Workspace { get; private set; }

        /// <summary>
        /// Returns true when the caller may go on, and false when the user picks Cancel or the save fails. If
        /// nothing is pending, no prompt is shown.
        /// </summary>
        protected bool EnsureSavedChanges()
        {
            // Save being enabled is the signal that unsaved changes exist; UpdateCommandsExecution
            // keeps it in step with the undo history.
            if(!Workspace.Commands.GetCommand<SaveChangesCommand>().CanExecute)
            {
                return true;
            }

            var message = StringResource.Localize(5736);
            var title = StringResource.Localize(2938);
            var dialogResult = MessageBox.Show(message, title,
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            switch (dialogResult)
            {
                case DialogResult.Yes:
                    // If the save fails, an error is shown and the method returns false so the
                    // caller does not go on.
                    SaveChanges();
                    if (Workspace.Commands.GetCommand<SaveChangesCommand>().CanExecute)
                    {
                        return false;
                    }
                    break;
                case DialogResult.No:
                    break;
                case DialogResult.Cancel:
                    return false;
                default:
                    break;
            }

            return true;
        }

        protected void RefreshView()
        {
            Workspace.Shell.ComparisonResultsTable.Refresh();
            Workspace.Shell.MarkerBar.Repaint();
        }

        protected void SaveChanges()
        {
            try
            {
                Workspace.Shell.Target.CommitChanges();
                // Save is disabled only after CommitChanges returns without throwing, so a failed
                // save leaves the changes marked as pending.
                Workspace.Commands.GetCommand<SaveChangesCommand>().CanExecute = false;
            }
            catch (Exception exc)
            {
                // The failure is logged and shown to the user, not rethrown; callers tell it apart
                // from a successful save by Save still being enabled.
                m_loggerManager.LogInformation("Save changes failed");
                m_loggerManager.LogInformation(exc.StackTrace ?? "");
                MessageBox.Show(exc.Message,
                    "save failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected void UpdateCommandsExecution()
        {
            Workspace.Commands.GetCommand<UndoCommand>().CanExecute = Workspace.ActionManager.CanUndo;
            Workspace.Commands.GetCommand<RedoCommand>().CanExecute = Workspace.ActionManager.CanRedo;
            // Any undo or redo history enables Save, so undoing every edit still leaves Save
            // enabled while redo steps remain.
            var shouldSaveBeEnabled = Workspace.ActionManager.CanUndo || Workspace.ActionManager.CanRedo;
            Workspace.Commands.GetCommand<SaveChangesCommand>().CanExecute = shouldSaveBeEnabled;
        }
    }
}
