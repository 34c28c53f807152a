/*
 * Puts text on the clipboard and reads text back from it.
 */
using System.Windows;

namespace Core.Lib.OperatingSystem
{
    public interface IClipboardManager
    {
        void PutToClipBoard(string copiedText);
        string GetTextFromClipBoard();
    }
}
