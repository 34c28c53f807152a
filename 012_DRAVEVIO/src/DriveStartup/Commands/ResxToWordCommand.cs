/*
 * Exports a .resx resource file to a Word document chosen by the user. Execute asks for an
 * existing source file and then for a .docx destination, and stops silently if either dialog is
 * cancelled. With both paths it shows a wait cursor and calls the exporter, opening the result on
 * success or showing a translated error on failure. Any exception is logged and reported with the
 * same message instead of propagating, and the cursor goes back to the default on every exit path.
 */
using Language = DRAVEVIO.DriveStartup.Resources.Language;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Exports;
using DRAVEVIO.DriveStartup.WizardEngine;
using System;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Command to export a resx file to word
    /// </summary>
    public partial class ResxToWordCommand : Command
    {
        private readonly IResxToWordExporter m_resxToWordExporter;
        private readonly IUIService UI;

        public ResxToWordCommand(IResxToWordExporter resxToWordExporter, IUIService uiService, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.ResxToWord, loggerManager)
        {
            m_resxToWordExporter = resxToWordExporter;
            UI = uiService;
        }

        /// <inheritdoc />
        /// <summary>
        /// define what is to execute
        /// </summary>
        /// <param name="parameter">not used</param>
        public override void Execute(object parameter)
        {
            try
            {
                string pathSourceFile = string.Empty;
                string pathDestinationFile = string.Empty;

                using (OpenFileDialog openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.DefaultExt = Language.Resx_ExportFileExtension;
                    openFileDialog.Filter = Translator.Translate($"{Language.Resx_ExportFileExtention} (*.resx)|*.resx");
                    // The dialog refuses names of files that do not exist, so the exporter
                    // receives an existing source path.
                    openFileDialog.CheckFileExists = true;
                    // Cancelling here returns before the save dialog is shown, and the finally
                    // block still restores the cursor.
                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    else
                    {
                        pathSourceFile = openFileDialog.FileName;
                    }
                }
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.DefaultExt = "docx";
                    saveFileDialog.Filter = "Word (*.docx)|*.docx";
                    if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    else
                    {
                        pathDestinationFile = saveFileDialog.FileName;
                    }
                }

                Cursor.Current = Cursors.WaitCursor;

                // A false result means the conversion did not succeed. The cursor is restored
                // before the error box, so the message is not shown under a wait cursor.
                if (!m_resxToWordExporter.ConvertResx2Word(pathSourceFile, pathDestinationFile))
                {
                    Cursor.Current = Cursors.Default;
                    UI.ShowError(Translator.Translate(Language.Resx_ExportFileError));
                }
                else
                {
                    m_resxToWordExporter.ShowGeneratedDocument(pathDestinationFile);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller learns of the failure
                // only through the error message.
                m_loggerManager.LogError(ex);
                UI.ShowError(Translator.Translate(Language.Resx_ExportFileError));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
