/*
 * Opens a saved step definition. The path comes from the command parameter or, when that is null,
 * from a file dialog. The file is loaded through projectManager, and navigation moves to the first
 * root step of loadedProject. Any exception from loading or navigating is logged and shown to the
 * user as a translated error.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    /// <summary>
    /// OpenStepDefinitionCommand - opens existing step definition command.
    /// </summary>
    [CommandMetaData(new[]{ViewCategory.STEP_DESIGN_MENU, ViewCategory.STEP_DESIGN_TOOLBAR}, 2, "Open Step Definition", Description = "Open Step Definition", Category = "File",
        Translation = "@Core:CommandsTranslation:open_step_definition")]
    public partial class OpenStepDefinitionCommand : Command
    {
        /// <summary>
        /// ExecuteWithParameter
        /// </summary>
        /// <param name="parameter">Parameter, which contains file path</param>
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            string filePath = null;

            // A null parameter means the caller has no path, so the user is asked for one.
            if (parameter == null)
            {
                filePath = ShowFileDlgForOpenFile();

            }
            else
            {
                filePath = (string)parameter;
            }

            // A null path means the dialog was not confirmed with OK, so nothing is loaded.
            if (filePath == null)
            {
                return;
            }

            try
            {
                projectManager.LoadProject(filePath);
                // First() throws when the loaded project has no root steps, and the catch below
                // reports that like a load failure.
                navigationService.CurrentStep = loadedProject.RootSteps.First();
            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e.ToString());
                // The format arguments are a line break, the exception message and another line
                // break, in that order.
                string msg = string.Format(ResourcesLib.Languages.Translator.Translate("@Core:CommandsTranslation:open_step_definition_error"),
                    Environment.NewLine, e.Message, Environment.NewLine);
                uiService.ShowError(msg);
            }
        }

        // Returns the selected path, or null for any dialog result other than OK. The filter comes
        // from the StepDefinitionFileFilter setting.
        private string ShowFileDlgForOpenFile()
        {
            var openDlg = new OpenFileDialog();
            openDlg.Filter = Settings.Default.StepDefinitionFileFilter;
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                return openDlg.FileName;
            }
            return null;
        }
    }
}
