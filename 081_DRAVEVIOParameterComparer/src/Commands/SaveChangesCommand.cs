/*
 * Saves the change history only if the private key file named in settings exists. If it is
 * missing, the user may open the settings dialog, and the settings are persisted before saving.
 * Any other choice tells the user the changes were not saved. The command also hooks the shell's
 * closing event, so closing is cancelled when EnsureSavedChanges returns false.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.ParameterComparer.Controls;
using LOC = DRAVEVIO.ParameterComparer.Properties.Resources;
using System.Linq;

namespace DRAVEVIO.ParameterComparer.Commands
{
  
    /// <summary>
    /// Command used to save history of changes.
    /// </summary>
    public class SaveChangesCommand : BaseCommand
    {
        public SaveChangesCommand(Workspace workspace, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.SaveChanges, workspace, loggerManager)
        {
            workspace.Shell.FormClosing += _workspace_Shell_FormClosing;
        }

        public override void Execute(object parameter)
        {
            if (File.Exists(Properties.Settings.Default.PrivateKeyFile))
            {
                SaveChanges();
                return;
            }

            // Declining the prompt leaves the changes unsaved and informs the user.
            if (MessageBox.Show(LOC.PrivateKeyMissingMessage, LOC.PrivateKeyMissingCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
                MessageBox.Show(LOC.ChangesNotSavedMessage, LOC.ChangesNotSavedCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Single throws unless exactly one SettingsDialog is registered among the shell's
            // extension sites.
            if (Workspace.Shell.UIExtensionSites.OfType<SettingsDialog>().Single().ShowDialog() != DialogResult.OK)
            {
                MessageBox.Show(LOC.ChangesNotSavedMessage, LOC.ChangesNotSavedCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Persists whatever was changed in the settings dialog before the save runs.
            Properties.Settings.Default.Save();
            SaveChanges();
        }


        private void _workspace_Shell_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !EnsureSavedChanges();
        }
      
    }
}
