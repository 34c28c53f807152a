/*
 * Saves changes, first making sure a private key file exists. If the configured file is missing,
 * the user must confirm and then accept the settings dialog, and settings are persisted before
 * saving; declining either step shows a message and aborts. A form-closing handler cancels closing
 * whenever EnsureSavedChanges reports false.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using DRAVEVIO.ParameterComparer.Controls;
using DRAVEVIO.ParameterComparer.Properties;

namespace DRAVEVIO.ParameterComparer.Commands
{
    public partial class SaveChangesCommand : BaseCommand
    {
        #region [ SaveChangesCommand.Execute ]

        public override void Execute(object parameter)
        {
            if (!File.Exists(Settings.Default.PrivateKeyFile))
            {
                if (MessageBox.Show(Properties.Resources.MaSAChanges_Cancel, Properties.Resources.MaSAChanges_Cancel_Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                {
                    MessageBox.Show(Properties.Resources.MBC_Message, Properties.Resources.MBC_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Single throws if the work item has no SettingsDialog or more than one.
                var settingsDialog = workItem.UIExtensionSites.OfType<SettingsDialog>().Single();
                if (settingsDialog.ShowDialog() != DialogResult.OK)
                {
                    MessageBox.Show(Properties.Resources.MBC_Message, Properties.Resources.MBC_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // Persists the settings accepted in the dialog before SaveChanges runs.
                Settings.Default.Save();
            }

            SaveChanges();
        }

        #endregion [ SaveChangesCommand.Execute ]

        private void PageDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !EnsureSavedChanges();
        }
    }
}
