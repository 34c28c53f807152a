using System.Windows.Threading;
using System.ComponentModel;
using Core.Properties;
using System;
using System.Windows;
namespace Core.Utils
{
    /// <summary>
    /// This class provides services related to a thread utilization.
    /// </summary>
    public static class ThreadUtil
    {
        /// <summary>
        /// Cached after the first read so every later call reuses the same dispatcher; the setter
        /// can replace it.
        /// </summary>
        private static Dispatcher uiDispatcher;
        /// <summary>
        /// Gets or sets the UI dispatcher.
        /// </summary>
        public static Dispatcher UiDispatcher
        {
            get
            {
                // Resolved lazily: the application dispatcher is preferred, otherwise the calling
                // thread's dispatcher is taken, which makes the first caller's thread the UI
                // thread when no application exists.
                if (uiDispatcher == null)
                {
                    if (Application.Current != null && Application.Current.Dispatcher != null)
                        uiDispatcher = Application.Current.Dispatcher;
                    else if (Dispatcher.CurrentDispatcher != null)
                        uiDispatcher = Dispatcher.CurrentDispatcher;
                }
                return uiDispatcher;
            }
            set
            {
                uiDispatcher = value;
            }
        }

        /// <summary>
        /// Executes the given action in a background thread.
        /// </summary>
        /// <param name="action">The action.</param>
        public static void ExecuteInBackground(Action action)
        {
            // A new worker per call runs the action on a pool thread; no completion handler is
            // attached, so an exception in the action is not reported back.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate
            {
                action();
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Executes the action in the UI thread.
        /// </summary>
        /// <param name="action">The action.</param>
        public static void ExecuteInUiThread(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            // Queued without waiting, so the caller continues before the action has run.
            UiDispatcher.BeginInvoke(action, priority);
        }

        /// <summary>
        /// Executes the action synchronously in the UI thread.
        /// </summary>
        /// <param name="action">The action.</param>
        public static void ExecuteInUiThreadSynchronous(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            // Blocks the caller until the action has run on the UI thread.
            UiDispatcher.Invoke(action, priority);
        }
    }
}
