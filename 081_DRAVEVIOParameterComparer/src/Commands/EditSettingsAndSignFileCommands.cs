/*
 * Two host commands that each open a settings dialog or a file picker and then persist or sign.
 * Both commands find the single SettingsDialog among the host's UI extension sites. The editing
 * command saves settings when that dialog returns OK. The signing command asks for a file URL,
 * makes sure a private key file exists first, and then signs the file while showing a wait cursor.
 */
namespace DRAVEVIO.ParameterComparer.Commands {
    using System;
    using System.Collections;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using DRAVEVIO.DriveStartup.Parameters;
    using DRAVEVIO.DriveStartup.Utils.Encryption;
    using DRAVEVIO.ParameterComparer.Controls;
    using DRAVEVIO.ParameterComparer.Properties;

    public class EditSettingsCommand : DRAVEVIO.DriveStartup.Commands.Command {
        public EditSettingsCommand(IParameterComparerHost formSite, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.EditSettings, loggerManager) {
            FormSite = formSite;
        }

        private IParameterComparerHost FormSite { get; }

        public override void Execute(object parameter) {
            // Single throws unless exactly one SettingsDialog is registered among the extension
            // sites.
            SettingsDialog dialog = ((IEnumerable)FormSite.UIExtensionSites).OfType<SettingsDialog>().Single();
            // Settings are persisted only on OK, so a cancelled dialog leaves the saved values
            // unchanged.
            if (dialog.ShowDialog() == DialogResult.OK) {
                Settings.Default.Save();
            }
        }
    }
    public class SignFileCommand : DRAVEVIO.DriveStartup.Commands.Command {
        public SignFileCommand(IParameterComparerHost formSite, DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(ParameterComparerCommands.SignFile, loggerManager) {
            FormSite = formSite;
        }

        private IParameterComparerHost FormSite { get; }

        public override void Execute(object parameter) {
            StepsDefinitionFileUrlSelector selector = new StepsDefinitionFileUrlSelector();
            // Any result other than OK from the file picker abandons signing before anything is
            // touched.
            if (selector.Display() != DialogResult.OK) {
                return;
            }
            string url = selector.Url;
            try {
                // When the configured key file is missing, signing continues only if the user
                // answers Yes and then confirms the settings dialog with OK. Any other answer
                // returns early, and the finally block still resets the cursor.
                if (!File.Exists(Settings.Default.PrivateKeyFile)) {
                    if (MessageBox.Show(Resources.PrivateKeyFileMissingMessage, Resources.PrivateKeyFileMissingCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes
                        && ((IEnumerable)FormSite.UIExtensionSites).OfType<SettingsDialog>().Single().ShowDialog() == DialogResult.OK) {
                        Settings.Default.Save();
                    } else {
                        return;
                    }
                }
                Cursor.Current = Cursors.WaitCursor;
                // This call reads the key path again from the settings, so a path just changed in
                // the dialog is used. The selected URL is passed as both the second and the third
                // argument.
                SignedXMLLoader.SaveXmlFile(Settings.Default.PrivateKeyFile, url, url);
                Cursor.Current = Cursors.Default;
                MessageBox.Show(Resources.FileSignedMessage, Resources.FileSignedCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            } catch (Exception ex) {
                // Any failure during signing is reported with the exception message, and the
                // command does not rethrow.
                MessageBox.Show(string.Format(Resources.FileSignErrorMessage, ex.Message), Resources.FileSignErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            } finally {
                // Restores the cursor even when signing throws, because the reset after the save
                // call is skipped on an exception.
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
