/*
 * Wraps a synchronous result-returning delegate as a WPF command that runs it on a
 * BackgroundWorker and hands the result to a callback. Execute starts the worker, the worker runs
 * the delegate and stores its return value, and the completion step passes that value to Completed
 * and makes WPF re-check every command's CanExecute.
 */
#region

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Dravevio.NextGenAP.Core.Interfaces;

#endregion

namespace Dravevio.NextGenAP.Core.Factories
{
    public partial class AsyncCommandWithResult<TResult> : BaseAsyncCommand, IAsyncCommandWithResult<TResult>
    {
        private readonly Func<bool> canAction;
        private readonly Func<TResult> executeAction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsyncCommandWithResult(Func<TResult> action) : this()
        {
            executeAction = action;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsyncCommandWithResult(Func<TResult> action, Func<bool> canAction) : this()
        {
            executeAction = action;
            this.canAction = canAction;
        }

        public Action<TResult> Completed { get; set; }
        public PreviewDelegate Preview { get; set; }

        #region Implementation of ICommand

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(object parameter)
        {
            var cancelationToken = new CommandCancelationToken();
            // Preview runs before the busy check, so it is called on every Execute; setting
            // IsCanceled on the token stops the run.
            Preview?.Invoke(cancelationToken);
            // Only one run is allowed at a time, so a second Execute during a run does nothing.
            if (Worker.IsBusy) return;
            if (cancelationToken.IsCanceled) return;

            Worker.RunWorkerAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanExecute(object parameter)
        {
            // While a run is in progress the command is disabled only when BlockInteraction is
            // set. Otherwise it falls through to canAction, and a null canAction means always
            // executable.
            if (BlockInteraction)
            {
                if (Worker.IsBusy) return false;
            }

            return canAction == null || canAction();
        }

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TResult ExecuteSync()
        {
            // Calls the delegate directly on the caller's thread, skipping Worker, Preview and
            // Completed.
            return executeAction();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaiseCanExecuteChanged()
        {
            // Subscribers are notified whether or not the command is executable.
            OnCanExecuteChanged();
        }

        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (executeAction == null) return;
            // Runs on the worker thread. The returned value is what the completion handler later
            // casts back to TResult.
            e.Result = executeAction();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // If the delegate threw, e.Error is set and Completed is skipped, so nothing here
            // reports the failure.
            if (Completed != null && e.Error == null)
            {
                Completed((TResult) e.Result);
            }

            // Makes WPF query CanExecute again, which re-enables the command once Worker is no
            // longer busy.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion
    }
}
