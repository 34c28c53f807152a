/*
 * Declares clipboard operations: four Can flags matching Copy, Cut, Delete and Paste, SelectAll
 * with no flag, and a settable logger manager.
 */
using DRAVEVIO.DriveStartup.Utils;
namespace DRAVEVIO.StepDesigner.Core.Api.Clipboard
{
    public interface IClipboardHandler
    {
        bool CanCopy { get; }
        bool CanCut { get; }
        bool CanDelete { get; }
        bool CanPaste { get; }
        IDSLoggerManager LoggerManager { get; set; }

        void Copy();
        void Cut();
        void Delete();
        void Paste();
        void SelectAll();
    }
}
