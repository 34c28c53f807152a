/*
 * Turns automatic signing on save on or off through two persisted settings, CertificatePath and
 * SingFile. Execute first clears SingFile. If a certificate path is already stored, it asks a
 * Yes/No/Cancel question: Yes turns SingFile back on with the stored path, Cancel leaves it off,
 * and No falls through to choosing a new file. SelectCertificate reads the chosen file and passes
 * its text to EncryptionService.IsKeyValid, which decides whether the path is stored with SingFile
 * on, or the path is cleared and an error shown. Every branch ends with Settings.Default.Save,
 * either in the Yes/Cancel helpers or at the end of Execute.
 */
using System.IO;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Hmi.Security;
using DRAVEVIO.DriveStartup.CommonUtils;
using DRAVEVIO.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.StepDesigner.Dialogs;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.WizardEngine.Api.FunctionalButtons;
using DRAVEVIO.DriveStartup.WorkingView;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class SetAutomaticSigningOnSaveCommand : Command
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            // Cleared first so that any path that does not explicitly enable signing, such as a
            // cancelled file dialog or an empty path, ends with SingFile false.
            Settings.Default.SingFile = false;
            if (IsCertifiatePathValid())
            {
                DialogResult result = SignToSelectFirstMessage();
                if (HandleYes(result))
                {
                    return;
                }
                if (HandleCancel(result))
                {
                    return;
                }
            }

            // Reached when no path is stored or the user answered No. The Save below persists
            // whatever SelectCertificate left, including the cleared SingFile when the file dialog
            // returns null.
            SelectCertificate();
            Settings.Default.Save();
        }

        private static bool HandleCancel(DialogResult result)
        {
            bool ret = false;
            if (result == DialogResult.Cancel)
            {
                Settings.Default.SingFile = false;
                Settings.Default.Save();
                ret = true;
            }

            return ret;
        }

        private static bool HandleYes(DialogResult result)
        {
            bool ret = false;
            if (result == DialogResult.Yes)
            {
                Settings.Default.SingFile = true;
                Settings.Default.Save();
                ret = true;
            }

            return ret;
        }

        private static bool IsCertifiatePathValid() => !string.IsNullOrEmpty(Settings.Default.CertificatePath);

        private static void UncheckAutomaticSigningOnSaveCommand()
        {
            Settings.Default.CertificatePath = string.Empty;
            Settings.Default.SingFile = false;
        }

        private static void SetCertificatePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            Settings.Default.CertificatePath = filePath;
            Settings.Default.SingFile = true;
        }

        private void SelectCertificate()
        {
            string filePath = UIServices.SelectFile(Resources.SelectCertificatePathFileFilter);
            if (filePath == null)
            {
                return;
            }

            // The whole file content is the key that gets validated, so a file with any extra text
            // around the key is rejected.
            string key = File.ReadAllText(filePath);
            if (EncryptionService.IsKeyValid(key))
            {
                SetCertificatePath(filePath);
            }
            else
            {
                UncheckAutomaticSigningOnSaveCommand();
                UIServices.ShowError(Resources.ErrorMessageInvalidCertificateKey);
            }
        }

        private DialogResult SignToSelectFirstMessage() => UIServices.ShowMessage(Resources.MessageFilesignSelectFirst, Resources.Information, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
    }
}
