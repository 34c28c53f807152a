/*
 * Saves the current step definition under a file name the user picks. The root steps of
 * loadedProject are validated first. A save dialog then asks for the target, and fileHelper checks
 * that it can be written. designerProjectManager saves the file while a progress notice shows the
 * file name. Exceptions raised in this method are logged and shown as a translated error.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.StepDesigner.Properties;
using DRAVEVIO.DriveStartup.Commands;

namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    /// <summary>
    /// Save new step defintion command.
    /// The class is responsible for saving current step defintion into the file
    /// </summary>
    [CommandMetaData(new[]{ViewCategory.STEP_DESIGN_MENU, ViewCategory.STEP_DESIGN_TOOLBAR}, 3, "Save Step Definition As", Description = "Save step defintion as", Category = "File",
        Translation = "@Core:CommandsTranslation:save_as_step_definition")]
    public partial class SaveStepDefinitionAsCommand: Command
    {
        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            LogUsage(parameter);
            try
            {
                // If validation fails, the command returns before any dialog is shown.
                if (!StepDefinitionHelper.Validate(loadedProject.RootSteps.ToList()))
                {
                    return;
                }

                var saveDlg = new SaveFileDialog();
                saveDlg.Filter = Settings.Default.StepDefinitionFileFilter;
                if (saveDlg.ShowDialog() == DialogResult.OK)
                {
                    string filename = saveDlg.FileName;
                    // When the chosen file cannot be written, the method ends without saving or
                    // showing a message.
                    if (fileHelper.CanWriteTo(filename))
                    {
                        uiService.RunWithProgress((not) =>
                        {
                            // Only the file name appears in the notice, so "C:\defs\a.xml" is
                            // shown as "a.xml".
                            not.Notify(string.Format(ResourcesLib.Languages.Translator.Translate("@StepDesigner:Messages:NotifierMessages:saving"),
                                       fileSystem.Path.GetFileName(filename)));
                            designerProjectManager.SaveProjectAs(filename);
                        });
                    }
                }

            }
            catch (Exception e)
            {
                m_loggerManager.LogError(e);
                // The exception message is the only format argument here.
                string msg = string.Format(ResourcesLib.Languages.Translator.Translate("@Core:CommandsTranslation:open_step_definition_error"), e.Message);
                uiService.ShowError(msg);
            }
        }
    }
}
