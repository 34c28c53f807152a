/*
 * Connects a delete menu command to the clipboard handler: Refresh copies the handler's CanDelete
 * into IsEnabled, and Execute calls Delete.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using System;

namespace DeleteCommands
{
    internal partial class DeleteCommand : AbstractCommand
    {
        public override void Refresh()
        {
            this.IsEnabled = ClipboardHandler.CanDelete;
        }

        protected override void Execute(object sender, EventArgs e)
        {
            try
            { 
                ClipboardHandler.Delete();
            }
            catch (Exception ex)
            {
                // Any failure is logged and then shown to the user as a translated message instead
                // of being rethrown.
                m_loggerManager.LogError(ex);
                m_uiService.ShowError(Translator.Translate(ex.Message));
            }
        }
    }
}
