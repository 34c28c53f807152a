/*
 * Declares the user-facing dialog layer over a WinForms BaseControl: confirmations that return
 * bool, error, message, warning and status output, file selection by mask, and running work with
 * progress shown. Many overloads differ only in an added caption, owner window, buttons or accept
 * result.
 */
using System;
using System.Windows.Forms;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IUIService : IDisposable
    {
        Control BaseControl { get; }
        bool Confirm(string message, string caption);

        bool ConfirmError(string message, string caption);

        bool ConfirmWarning(string message, string caption);

        bool ConfirmWarning(string message, string caption, IWin32Window owner);

        bool ConfirmWarning(string message, string caption, MessageBoxButtons buttons, DialogResult accept);

        bool IsProgressVisible { get; }

        /// <summary>
        /// There are two progress entry points: one hands the action a ProgressNotyfier, and the
        /// other takes a plain Action plus an INotifyProgress source.
        /// </summary>
        void RunWithProgress(Action<ProgressNotyfier> action);

        void RunWithProgress(Action action, INotifyProgress progressNotyfier);

        string SelectFile(string mask);

        void ShowError(Exception ex);
        void ShowError(string msg);

        void ShowError(string msg, string caption);
        /// <summary>
        /// Adds a silent flag beside the message and caption.
        /// </summary>
        void ShowError(string msg, string caption, bool silent);
        void ShowError(Exception ex, string msg);

        void ShowMessage(string msg);
        void ShowMessage(string msg, string caption);
        /// <summary>
        /// This is the only ShowMessage overload that returns the DialogResult, for callers that
        /// need to know which button was pressed.
        /// </summary>
        DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

        void ShowStatus(string msg);

        void ShowWarning(string msg);
        void ShowWarning(string msg, string caption);
    }
}
