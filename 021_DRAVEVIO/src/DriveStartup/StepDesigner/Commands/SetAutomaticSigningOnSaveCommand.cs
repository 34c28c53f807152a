/*
 * Execute turns automatic signing on save on or off through the shared Settings.Default values. It
 * first clears SingFile. If a certificate path is already stored, it asks a Yes/No/Cancel
 * question: Yes turns signing back on with that certificate, and Cancel leaves it off. Both
 * answers save at once. On No, or when no path is stored, the user picks a key file. Its text is
 * checked by the encryption service: a valid key stores the path and turns signing on, and an
 * invalid key clears both settings. The settings are then saved.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class SetAutomaticSigningOnSaveCommand : Command
    {
        #region Command implementation

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            // Clearing this first means any path that doesn't explicitly turn signing on, such as
            // closing the file picker, ends with signing off.
            Settings.Default.SingFile = false;

            if (HasCertificate())
            {
                // The question is only asked when a certificate path is already stored; a No
                // answer falls through to choosing a new key file.
                var result = AskToUseSecureStoreOnce();

                if (HandleYes(result))
                    return;

                if (HandleCancel(result))
                    return;
            }

            ReadSigningKey();
            // This persists whatever ReadSigningKey set, or just the cleared flag if no file was
            // picked.
            Settings.Default.Save();
        }

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HandleCancel(DialogResult result)
        {
            // Any answer other than Cancel returns false so that Execute continues.
            if (result != DialogResult.Cancel)
                return false;

            Settings.Default.SingFile = false;
            Settings.Default.Save();
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HandleYes(DialogResult result)
        {
            if (result != DialogResult.Yes)
                return false;

            Settings.Default.SingFile = true;
            Settings.Default.Save();
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasCertificate()
        {
            // This only checks that a path string is stored, not that the file still exists.
            return !string.IsNullOrEmpty(Settings.Default.CertificatePath);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ClearCertificate()
        {
            Settings.Default.CertificatePath = string.Empty;
            Settings.Default.SingFile = false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetCertificate(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;

            Settings.Default.CertificatePath = path;
            Settings.Default.SingFile = true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadSigningKey()
        {
            var path = (string)m_uiService.SelectFile(Filters.CertificateFilter);
            // A null result means no file was chosen, so SingFile stays false and the old
            // certificate path is kept.
            if (path == null)
                return;

            var key = File.ReadAllText(path);
            if (m_encryptionService.IsKeyValid(key))
            {
                SetCertificate(path);
                return;
            }

            // An invalid key also removes the stored path, so the next Execute won't offer the old
            // certificate.
            ClearCertificate();
            m_uiService.ShowError("The selected signing key is not valid.");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DialogResult AskToUseSecureStoreOnce()
        {
            return m_uiService.ShowMessage(
                Messages.SetAutomaticSigningOnSaveCommand_AskSignerPassword,
                Messages.AutomaticSigningOfFiles,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);
        }
    }
}
