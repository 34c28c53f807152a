/*
 * Runs a caller's work on the thread pool while a modal-style progress dialog is shown, and closes
 * the dialog when the work ends, whether it completes, throws or is cancelled. Every overload ends
 * up in one of the two ShowProgress bodies. Each call creates its own cancellation token source,
 * and the dialog's cancel button triggers that source. When disableLogOff is set, a log-off deny
 * is taken before the dialog opens and released after it closes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.UserAuthentication;
using Core.UserControls.Dialogs;
using Core.Utils.Interfaces;

namespace Core.Utils
{
    public class ActionWithProgressProvider : IActionWithProgressProvider
    {
        private readonly IDispatcherProxy _dispatcherProxy;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ILogOnOffPrivilegeResolver _logOnOffPrivilegeResolver;

        public ActionWithProgressProvider(ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver,
            IDispatcherProxy dispatcherProxy, ILocalizationProvider localizationProvider)
        {
            _logOnOffPrivilegeResolver = logOnOffPrivilegeResolver;
            _dispatcherProxy = dispatcherProxy;
            _localizationProvider = localizationProvider;
        }

        /// <summary>
        /// Always shows the cancel button; otherwise it is the same as ShowProgress.
        /// </summary>
        public async Task<T> ProgressWithCancellation<T>(Func<CancellationToken, Task<T>> action, string title,
            string description, bool lockToolbar = false, bool continueOnCapturedContext = false,
            bool disableLogOff = false)
        {
            return await ShowProgress(action, title, description,
                true,
                lockToolbar, continueOnCapturedContext, disableLogOff);
        }

        public async Task<T> ProgressWithCancellation<T>(Func<CancellationToken, T> action, string title,
            string description, bool lockToolbar = false, bool continueOnCapturedContext = false,
            bool disableLogOff = false)
        {
            // Runs the synchronous delegate through Task.Run with the token. If the token is
            // already cancelled before the task starts, the delegate never runs and the await
            // throws a cancellation exception.
            return await ProgressWithCancellation<T>(
                cancellationToken => Task.Run(() => action(cancellationToken), cancellationToken), title,
                description, lockToolbar, continueOnCapturedContext, disableLogOff);
        }

        public async Task ProgressWithCancellation(Action<CancellationToken> action, string title, string description,
            bool lockToolbar = false, bool continueOnCapturedContext = false, bool disableLogOff = false)
        {
            await ShowProgress(action, title, description, true, lockToolbar, continueOnCapturedContext, disableLogOff);
        }

        public async Task<T> ShowProgress<T>(Func<CancellationToken, Task<T>> action, string title, string description,
            bool showCancelButton, bool lockToolbar = false, bool continueOnCapturedContext = false,
            bool disableLogOff = false)
        {
            // A null action returns default(T) without opening a dialog or touching the log-off
            // privilege.
            if (action == null)
                return default;

            // The deny is taken before the dialog opens and is released in the finally block, so
            // every DenyAssign is paired with one DenyRelease.
            if (disableLogOff)
                _logOnOffPrivilegeResolver.DenyAssign(this);

            var tokenSource = new CancellationTokenSource();
            var progressDialog = ShowDialog(title, description, showCancelButton, lockToolbar, tokenSource);

            try
            {
                // Cancelling only signals the token, so the action must observe it itself. An
                // exception from the action propagates to the caller after the finally block runs.
                return await action(tokenSource.Token).ConfigureAwait(continueOnCapturedContext);
            }
            finally
            {
                // With continueOnCapturedContext false, this block may run on a pool thread, so
                // the close is marshalled through the dispatcher.
                _dispatcherProxy.Invoke(progressDialog.CloseCustomWindow);

                if (disableLogOff)
                    _logOnOffPrivilegeResolver.DenyRelease(this);
            }
        }

        public async Task<T> ShowProgress<T>(Func<CancellationToken, T> action, string title, string description,
            bool showCancelButton, bool lockToolbar = false, bool continueOnCapturedContext = false,
            bool disableLogOff = false)
        {
            return await ShowProgress<T>(
                cancellationToken => Task.Run(() => action(cancellationToken), cancellationToken), title,
                description, showCancelButton, lockToolbar, continueOnCapturedContext, disableLogOff);
        }

        public async Task ShowProgress(Action<CancellationToken> action, string title, string description,
            bool showCancelButton, bool lockToolbar = false, bool continueOnCapturedContext = false,
            bool disableLogOff = false)
        {
            if (action == null)
                return;

            if (disableLogOff)
                _logOnOffPrivilegeResolver.DenyAssign(this);

            var tokenSource = new CancellationTokenSource();
            var progressDialog = ShowDialog(title, description, showCancelButton, lockToolbar, tokenSource);

            try
            {
                // Unlike the generic path, the token is not passed to Task.Run, so the action
                // always starts even if cancel was already pressed.
                await Task.Run(() => action(tokenSource.Token))
                    .ConfigureAwait(continueOnCapturedContext);
            }
            finally
            {
                // Closes the dialog through the dispatcher for the same reason as the generic
                // overload, whether the action finished, threw or was cancelled.
                _dispatcherProxy.Invoke(progressDialog.CloseCustomWindow);

                if (disableLogOff)
                    _logOnOffPrivilegeResolver.DenyRelease(this);
            }
        }

        private ProgressDialog ShowDialog(string title, string description, bool showCancelButton, bool lockToolbar,
            CancellationTokenSource tokenSource)
        {
            // When called off the dispatcher thread, the method re-runs itself on that thread so
            // the window is created there. With no dispatcher assigned, it builds the window on
            // the current thread.
            if (_dispatcherProxy.DispatcherAssigned() && !_dispatcherProxy.CheckAccess())
                return _dispatcherProxy.Invoke(() =>
                    ShowDialog(title, description, showCancelButton, lockToolbar, tokenSource));
            var progressDialog = new ProgressDialog(lockToolbar, _localizationProvider);
            progressDialog.DialogTitle = title;
            progressDialog.Description = description;
            progressDialog.CancelButtonVisibility =
                showCancelButton ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            progressDialog.ProgressBarVisibility = System.Windows.Visibility.Visible;
            // The close button is disabled, so the dialog is closed only by the finally blocks and
            // can be cancelled only through CancelProcedure.
            progressDialog.DisableCloseButton = true;
            progressDialog.WaitUntilRenderFinished = true;
            // The lambda captures this call's own token source, so pressing cancel in one dialog
            // cannot affect another running action.
            progressDialog.CancelProcedure = () => tokenSource.Cancel();
            progressDialog.CreateCustomWindow();
            return progressDialog;
        }
    }
}
