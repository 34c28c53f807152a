/*
 * Exposes clipboard copying as a command: Refresh enables it only while the clipboard handler
 * reports copying is possible, and Execute performs the copy.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using System;
using System.Runtime.CompilerServices;

namespace CopyCommands
{
    internal partial class CopyCommand : AbstractCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Refresh()
        {
            IsEnabled = ClipboardHandler.CanCopy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Execute(object sender, EventArgs e)
        {
            try
            {
                ClipboardHandler.Copy();
            }
            catch (Exception ex)
            {
                // Any exception is logged, then its translated message is shown to the user, so a
                // failed copy never propagates out of Execute.
                m_loggerManager.LogError(ex);
                m_uiService.ShowError(Translator.Translate(ex.Message));
            }
        }
    }
}
