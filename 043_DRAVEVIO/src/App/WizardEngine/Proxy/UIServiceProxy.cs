/*
 * Wraps another IUIService and passes every dialog, message, progress and file-selection call
 * straight to it, returning its result unchanged. The proxy owns the wrapped instance: disposing
 * the proxy disposes it too. No member checks for disposal, so any member used after Dispose
 * throws NullReferenceException on the cleared field.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace App.WizardEngine.Proxy
{
    internal class UIServiceProxy : IUIService, IDisposable
    {
        /// <summary>
        /// Set from the constructor without a null check; a null argument makes every forwarding
        /// member throw, while Dispose still completes through the null-conditional call.
        /// </summary>
        private IUIService _baseUi;

        public UIServiceProxy(IUIService baseUi)
        {
            _baseUi = baseUi;
        }

        public void Dispose()
        {
            // The null-conditional call plus clearing the field below lets Dispose run more than
            // once without disposing the inner service twice.
            _baseUi?.Dispose();
            _baseUi = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both properties read through on each access, so they reflect the wrapped service's
        /// current state rather than a value taken at construction.
        /// </summary>
        public Control BaseControl => _baseUi.BaseControl;
        public bool IsProgressVisible => _baseUi.IsProgressVisible;

        public bool Confirm(string caption, string message)
        {
            return _baseUi.Confirm(caption, message);
        }

        public bool ConfirmError(string caption, string message)
        {
            return _baseUi.ConfirmError(caption, message);
        }

        public bool ConfirmWarning(string caption, string message)
        {
            return _baseUi.ConfirmWarning(caption, message);
        }

        public bool ConfirmWarning(string caption, string message, IWin32Window owner)
        {
            return _baseUi.ConfirmWarning(caption, message, owner);
        }

        /// <summary>
        /// Passes the caller's button set and default result through untouched; which dialog result
        /// maps to true is decided by the wrapped service.
        /// </summary>
        public bool ConfirmWarning(string caption, string message, MessageBoxButtons buttons, DialogResult defaultValue)
        {
            return _baseUi.ConfirmWarning(caption, message, buttons, defaultValue);
        }

        /// <summary>
        /// Neither progress overload adds behaviour; whatever threading or blocking the wrapped
        /// service uses for the action applies here too.
        /// </summary>
        public void RunWithProgress(Action<ProgressNotyfier> action)
        {
            _baseUi.RunWithProgress(action);
        }

        public void RunWithProgress(Action action, INotifyProgress progressWrapper)
        {
            _baseUi.RunWithProgress(action, progressWrapper);
        }

        public string SelectFile(string filter)
        {
            return _baseUi.SelectFile(filter);
        }

        public void ShowError(Exception exception)
        {
            _baseUi.ShowError(exception);
        }

        public void ShowError(string snippetId)
        {
            _baseUi.ShowError(snippetId);
        }

        public void ShowError(string caption, string message)
        {
            _baseUi.ShowError(caption, message);
        }

        public void ShowError(string caption, string message, bool showDetails)
        {
            _baseUi.ShowError(caption, message, showDetails);
        }

        public void ShowError(Exception exception, string caption)
        {
            _baseUi.ShowError(exception, caption);
        }

        public void ShowMessage(string msg)
        {
            _baseUi.ShowMessage(msg);
        }

        public void ShowMessage(string msg, string caption)
        {
            _baseUi.ShowMessage(msg,caption);
        }

        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return _baseUi.ShowMessage(message, caption, buttons, icon);
        }

        public void ShowStatus(string snippetId)
        {
            _baseUi.ShowStatus(snippetId);
        }

        public void ShowWarning(string snippetId)
        {
            _baseUi.ShowWarning(snippetId);
        }

        public void ShowWarning(string caption, string message)
        {
            _baseUi.ShowWarning(caption, message);
        }
    }
}
