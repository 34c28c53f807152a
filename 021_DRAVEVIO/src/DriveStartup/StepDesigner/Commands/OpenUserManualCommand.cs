/*
 * Opens the user manual by joining the documentation folder of this assembly with a file name
 * taken from settings and passing the path to PDFManual. Any failure is shown in an error dialog
 * and does not propagate out of the command.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class OpenUserManualCommand : Command
    {
        #region Methods

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            try
            {
                // The folder is resolved from the executing assembly, while the file name comes
                // from application settings.
                string manual_path = Path.Combine(FileUtils.GetDocumentationPath(Assembly.GetExecutingAssembly()), Settings.Default.UserManualFile);
                PDFManual.DisplayManual(manual_path);
            }
            catch (Exception e)
            {
                // The exception text becomes the dialog body, and only the caption is translated.
                MessageBox.Show(e.Message, Translator.Translate("STR_ErrorOpeningManual"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion Methods
    }
}
