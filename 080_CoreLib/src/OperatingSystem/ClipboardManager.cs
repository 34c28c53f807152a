/*
 * Reads and writes Unicode text on the Windows clipboard through the WPF Clipboard class.
 */
namespace Core.Lib.OperatingSystem
{
    using System.Windows;

    public class ClipboardManager : IClipboardManager
    {
        public void PutToClipBoard(string copiedText)
        {
            // Passing false means the text is not kept on the clipboard after the application
            // exits.
            Clipboard.SetDataObject(copiedText, false);
        }

        public string GetTextFromClipBoard()
        {
            return (string)Clipboard.GetText(TextDataFormat.UnicodeText);
        }
    }
}
