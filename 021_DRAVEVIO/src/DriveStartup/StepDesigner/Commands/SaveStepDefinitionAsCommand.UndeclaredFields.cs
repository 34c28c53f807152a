/*
 * Saves the designer's steps to a file that the user chooses. The root steps are validated first.
 * A save dialog then supplies the path, the path is checked for writability, and the project is
 * saved under that name inside a progress notification. Any failed check returns quietly, while an
 * exception from these steps is logged and reported with its message.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using log4net;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Core;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System.Linq;
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class SaveStepDefinitionAsCommand : Command
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            try
            {
                // A failed validation stops the command before any dialog is shown.
                if (!m_stepValidator.Validate(m_pageNavigationService.RootSteps.ToList()))
                {
                    return;
                }

                var saveFileDialog = new SaveFileDialog { Filter = Settings.Default.StepDefinitionFileFilter };

                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                string filename = saveFileDialog.FileName;

                // An unwritable path ends the command with nothing saved and no error shown by
                // this method.
                if (!m_stepDefinitionFileHelper.CanWriteTo(filename))
                {
                    return;
                }

				m_uiService.RunWithProgress(not =>
				{
					// GetFileName strips the folder, so the notice names only the file.
					not.Notify(string.Format(Translator.Translate(StepDesignerTexts.UICONTROLS_PROGRESS_SAVING), m_fileSystem.Path.GetFileName(filename)));
					// The save runs inside the progress callback.
					m_designerProjectManager.SaveProjectAs(filename);
				});
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex);
                // The exception message alone fills the translated text.
                string message = string.Format(Translator.Translate(StepDesignerTexts.UICONTROLS_MESSAGE_ERROR_SAVING), ex.Message);
                m_uiService.ShowError(message);
            }
        }

    }
}
