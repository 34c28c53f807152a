/*
 * Exposes clipboard pasting as a command: Refresh sets the enabled state from the clipboard
 * handler's paste check, and Execute performs the paste.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using System;
using System.Runtime.CompilerServices;

namespace PasteCommands
{
    internal partial class PasteCommand : AbstractCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Refresh()
        {
            IsEnabled = ClipboardHandler.CanPaste;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Execute(object sender, EventArgs e)
        {
            try
            {
                ClipboardHandler.Paste();
            }
            catch (Exception ex)
            {
                // A failed paste is logged first, then reported to the user through the translated
                // exception message instead of being rethrown to the caller.
                m_loggerManager.LogError(ex);
                m_uiService.ShowError(Translator.Translate(ex.Message));
            }
        }
    }
}
