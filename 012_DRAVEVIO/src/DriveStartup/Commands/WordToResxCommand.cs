/*
 * Lets the user choose an existing file and a save path through two dialogs, then runs the
 * exporter's Word-to-resx conversion on them and reports the outcome. Cancelling either dialog
 * ends the command silently. A false result and any exception both show the same generic error,
 * and exceptions are logged first.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Exports;
using DRAVEVIO.DriveStartup.WizardEngine;
using Unity;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// This is the WordToResxCommand class.
    /// </summary>
    public class WordToResxCommand : Command
    {
        private readonly IResxToWordExporter _resxExporter;
        private readonly IUIService m_uiService;

        /// <summary>
        /// The dependencies are stored as given, without null checks.
        /// </summary>
        public WordToResxCommand(IResxToWordExporter resxExporter, IUIService uiService, IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.WordToResx, loggerManager)
        {
            _resxExporter = resxExporter;
            m_uiService = uiService;
        }

        /// <summary>
        /// Executes custom command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            try
            {
                string wordFilePath = string.Empty;
                string resxFilePath = string.Empty;
                using (OpenFileDialog openFile = new OpenFileDialog())
                {
                    openFile.DefaultExt = "docx";
                    openFile.Filter = Translator.Translate("IDMsgWord2ResxAndResxFileSelectionFilter");
                    // With this set, an OK result always names an existing file.
                    openFile.CheckFileExists = true;
                    if (openFile.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    // This opened path becomes the conversion's first argument, and the saved path
                    // below becomes its second.
                    resxFilePath = openFile.FileName;
                }

                using (SaveFileDialog saveFile = new SaveFileDialog())
                {
                    saveFile.DefaultExt = "docx";
                    saveFile.Filter = Translator.Translate("IDMsgFileSelectionFilterUS");

                    // Cancelling returns before any conversion, and the finally block still runs.
                    if (saveFile.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    wordFilePath = saveFile.FileName;
                }
                // The wait cursor is set only after both dialogs close, so it never shows over
                // them; the finally block restores it on every exit.
                Cursor.Current = Cursors.WaitCursor;
                if (!_resxExporter.ConvertWord2Resx(resxFilePath, wordFilePath))
                {
                    // The cursor is reset before the error box appears, so the box does not show
                    // with a wait cursor.
                    Cursor.Current = Cursors.Default;
                    m_uiService.ShowError(Translator.Translate("IDMsgGeneral20000"));
                }
                else
                {
                    m_uiService.ShowMessage(Translator.Translate("IDMsgWordToResxSuccess"));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialogs, translation or conversion all end here, so the
                // command never throws to its caller.
                m_loggerManager.LogError(ex);
                m_uiService.ShowError(Translator.Translate("IDMsgGeneral20000"));
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
