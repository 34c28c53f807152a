/*
 * Shared base for the async commands: it owns the BackgroundWorker, forwards progress reports to
 * an optional callback, and exposes a CanExecuteChanged event that fires on explicit raises and on
 * WPF's global requery.
 */
#region

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

#endregion

namespace Dravevio.NextGenAP.Core.Factories
{
    public abstract class BaseAsyncCommand
    {
        public int StartProgressFrom { get; set; } = 0;
        public bool BlockInteraction { get; set; } = false;

        public Action<double, string> ReportProgressAction { get; set; }

        private EventHandler canExecuteChanged;

        /// <summary>
        /// Each handler is stored in two places. CommandManager.RequerySuggested keeps only weak
        /// references, so the private delegate holds the strong reference and also allows raising
        /// the event directly.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                canExecuteChanged += value;
                CommandManager.RequerySuggested += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                canExecuteChanged -= value;
                CommandManager.RequerySuggested -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnCanExecuteChanged()
        {
            // Copying the delegate to a local first stops a handler removed on another thread from
            // causing a null call between the check and the invoke.
            var handler = canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        internal object Sync = new object();
        internal BackgroundWorker Worker;

        public bool IsRunning => Worker.IsBusy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReportProgress(double progress, string message = null)
        {
            // With no callback assigned, progress reports are dropped.
            if (ReportProgressAction != null)
            {
                ReportProgressAction(progress, message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected BaseAsyncCommand()
        {
            // Worker is created here, so IsRunning and the busy checks can read it without a null
            // check.
            Worker = new BackgroundWorker();
        }
    }
}
