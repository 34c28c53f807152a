/*
 * Loads a step definition file into the designer. The path comes from the command parameter or,
 * when that is null, from an open-file dialog. After a load succeeds, the first root step becomes
 * the current step. An exception from loading or selecting is logged and shown as a translated
 * error message instead of propagating.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using log4net;
using System;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    public partial class OpenStepDefinitionCommand : Command
    {
        public override void Execute(object parameter)
        {
            LogUsage(parameter);

            string file = (string)parameter;
            if (file == null)
            {
                // A cancelled dialog yields null again, so the second check ends the command with
                // nothing loaded.
                file = GetFilename();
            }
            if (file == null)
            {
                return;
            }

            try
            {
                m_designerProjectManager.LoadProject(file);
                // First() throws when the loaded project has no root steps, and that case reaches
                // the catch below just like a load failure.
                m_pageNavigationService.CurrentStep = m_pageNavigationService.RootSteps.First();
            }
            catch (Exception ex)
            {
                m_loggerManager.LogError(ex.ToString());
                // The format arguments put a line break before and after the exception message.
                string message = string.Format(Translator.Translate(StepDesignerTexts.UICONTROLS_MESSAGE_ERROR_LOADING), Environment.NewLine, ex.Message, Environment.NewLine);
                m_uiService.ShowError(message);
            }
        }

        private string GetFilename()
        {
            var saveFileDialog = new OpenFileDialog { Filter = Settings.Default.StepDefinitionFileFilter };
            // Returns null unless the user confirms with OK, and the file filter comes from
            // application settings.
            return saveFileDialog.ShowDialog() != DialogResult.OK ? null : saveFileDialog.FileName;
        }
    }
}
