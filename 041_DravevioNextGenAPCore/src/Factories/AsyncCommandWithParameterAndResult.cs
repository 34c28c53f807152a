/*
 * Wraps a function of the parameter as a WPF command run on the base class's worker. Execute asks
 * Preview first, and a successful result goes to Completed.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Dravevio.NextGenAP.Core.Interfaces;

namespace Dravevio.NextGenAP.Core.Factories
{
    /// <summary>
    /// Runs a function of the command parameter on a background worker and hands its result to
    /// Completed, like AsyncCommandWithResult but with a parameter.
    /// </summary>
    public class AsyncCommandWithParameterAndResult<TParameter, TResult> : BaseAsyncCommand, ICommand
    {
        private readonly Func<TParameter, TResult> executeAction;
        private readonly Func<bool> canAction;

        public AsyncCommandWithParameterAndResult(Func<TParameter, TResult> action, Func<bool> canAction = null)
        {
            executeAction = action;
            this.canAction = canAction;
            // A parameter that cannot be cast to TParameter throws inside the worker and lands in
            // e.Error.
            Worker.DoWork += (s, e) => e.Result = executeAction((TParameter)e.Argument);
            Worker.RunWorkerCompleted += (s, e) =>
            {
                // Reading e.Result after the work threw would rethrow the error, so a failed run
                // skips Completed.
                if (e.Error == null) Completed?.Invoke((TResult)e.Result);
                CommandManager.InvalidateRequerySuggested();
            };
        }

        public Action<TResult> Completed { get; set; }

        public PreviewDelegate Preview { get; set; }

        public void Execute(object parameter)
        {
            var cancelationToken = new CommandCancelationToken();
            Preview?.Invoke(cancelationToken);
            // Preview runs even while the worker is busy. A busy worker drops the call instead of
            // queuing it.
            if (Worker.IsBusy || cancelationToken.IsCanceled) return;

            Worker.RunWorkerAsync(parameter);
        }

        public bool CanExecute(object parameter)
        {
            if (BlockInteraction && Worker.IsBusy) return false;

            // canAction ignores the parameter.
            return canAction == null || canAction();
        }

        public TResult ExecuteSync(TParameter parameter)
        {
            // Runs on the calling thread without Preview or Completed.
            return executeAction(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged();
        }
    }
}
