using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DRAVEVIO.DriveStartup.Utils.Scheduling
{

    /// <summary>
    /// An action scheduler that can schedule and invoke actions in the background
    /// </summary>
    public class ActionScheduler : IDisposable
    {
        // a cancellation token that can be used to cancel any queued or running action
        protected CancellationTokenSource m_cts;

        // locking object of this class
        protected object m_lockObject;

        // factory object to schedule actions to run concurrently
        protected TaskFactory m_schedulerFactory;

        // list of scheduled or running tasks
        protected List<Task> m_tasks;

        // cancellation token
        protected CancellationToken m_token;

        private int _clearTimeout = 0;
        private bool _disposed = false;

        /// <summary>
        /// Creates a new instance of <see cref="ActionScheduler"/> on the default task scheduler
        /// </summary>
        public ActionScheduler() : this(TaskScheduler.Default)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="ActionScheduler"/>
        /// </summary>
        /// <param name="scheduler">The task scheduler</param>
        public ActionScheduler(TaskScheduler scheduler)
        {
            m_tasks = new List<Task>();
            m_lockObject = new object();

            m_cts = new CancellationTokenSource();
            m_token = m_cts.Token;

            // Default wait of 5000 ms used by Clear and therefore by Dispose.
            ClearTimeout = 5000;

            m_schedulerFactory = new TaskFactory(scheduler);
        }

        /// <summary>
        /// Gets the number of active (scheduled or running) tasks in this queue
        /// </summary>
        public int ActiveCount
        {
            get
            {
                // Guards reads while the list is not yet created; the count itself is taken under
                // the lock because continuations remove tasks concurrently.
                if (m_tasks == null)
                    return 0;

                lock (m_lockObject)
                {
                    return m_tasks.Count;
                }
            }
        }

        /// <summary>
        /// Gets/sets the clear timeout.
        /// </summary>
        public int ClearTimeout
        {
            get { return _clearTimeout; }
            set { _clearTimeout = value; }
        }

        /// <summary>
        /// Clears all scheduled or running tasks.
        /// If any task is currently running, the method will wait max. <see cref="ClearTimeout"/> milliseconds for the tasks to complete.
        /// </summary>
        public void Clear()
        {
            if (m_cts != null)
            {
                m_cts.Cancel();
            }

            try
            {
                if (m_tasks != null)
                {
                    // Waits at most ClearTimeout milliseconds in total; tasks still running after
                    // that are dropped from the list but keep running. Cancelled tasks make
                    // WaitAll throw, which the empty catch absorbs.
                    Task.WaitAll(m_tasks.ToArray(), ClearTimeout);
                }
            }
            catch
            {
            }
            finally
            {
                if (m_tasks != null)
                {
                    m_tasks.Clear();
                }

                // The token is set to None before the old source is disposed so that Invoke calls
                // in the window skip scheduling instead of using a disposed source.
                m_token = CancellationToken.None;
                if (m_cts != null)
                {
                    m_cts.Dispose();
                }

                // A fresh source lets the scheduler accept new work after Clear; Dispose relies on
                // this and disposes the replacement afterwards.
                m_cts = new CancellationTokenSource();
                m_token = m_cts.Token;
            }
        }

        /// <summary>
        /// Invokes an action in background, it can be scheduled for later or postponed when an action is already running.
        /// Optionally you can register a continue action that is executed after the invoked action is completed.
        /// </summary>
        /// <param name="action">The action to invoke. It should handle cancellation requests via a provided cancellationtoken.</param>
        /// <param name="continueWithAction">The action to execute after the completion of main action.</param>
        public virtual void Invoke(Action<CancellationToken> action, Action<Task> continueWithAction = null)
        {
            // A token equal to CancellationToken.None means the scheduler has no live source, so
            // nothing is scheduled; Clear resets the token to None only while swapping sources.
            if (action == null || m_token == CancellationToken.None)
            {
                return;
            }
            try
            {
                CancellationToken token = m_token;
                Task task = m_schedulerFactory.StartNew(() =>
                {
                    // The token is read when the task body runs, not when it was queued, so a
                    // Clear between queueing and running makes the body return without calling the
                    // action.
                    if (m_token == CancellationToken.None
                        || m_token.IsCancellationRequested)
                    {
                        return;
                    }
                    action(m_token);
                }, this.m_token);

                // Ensure cancelled tasks always get catched.                
                task.ContinueWith((t) =>
                {
                    lock (m_lockObject)
                    {
                        m_tasks.Remove(t);
                    }

                    // Run the additional continueWith action if its defined
                    if (continueWithAction != null
                        && token != CancellationToken.None
                        && !token.IsCancellationRequested)
                    {
                        continueWithAction(t);
                    }
                });

                // The continuation may already have run and removed the task before this point, so
                // a completed task is not added; otherwise it would stay in the list until the
                // next Clear.
                lock (m_lockObject)
                {
                    // Store task to make sure we can Dispose any pending and/or running tasks
                    if (!task.IsCompleted)
                        m_tasks.Add(task);
                }

            }
            catch (ObjectDisposedException)
            {
            }
        }

        public virtual void Invoke<TResult>(Func<CancellationToken, TResult> action, Action<Task<TResult>> continueWithAction)
        {
            if (action == null || m_token == CancellationToken.None)
            {
                return;
            }

            try
            {
                // Same scheduling rules as the non-generic overload; a skipped body yields
                // default(TResult) to the continuation.
                CancellationToken token = m_token;
                Task<TResult> task = m_schedulerFactory.StartNew(() =>
                {
                    if (m_token == CancellationToken.None
                        || m_token.IsCancellationRequested)
                    {
                        return default(TResult);
                    }
                    return action(m_token);
                }, this.m_token);

                // Ensure cancelled tasks always get catched.
                task.ContinueWith((t) =>
                {
                    lock (m_lockObject)
                    {
                        m_tasks.Remove(t);
                    }

                    // Run the additional continueWith action if its defined
                    if (continueWithAction != null
                        && token != CancellationToken.None
                        && !token.IsCancellationRequested)
                    {
                        continueWithAction(t);
                    }
                });

                lock (m_lockObject)
                {
                    // Store task to make sure we can Dispose any pending and/or running tasks
                    if (!task.IsCompleted)
                        m_tasks.Add(task);
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Runs Clear only once; a second Dispose does nothing because of the _disposed flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Clear();

                    if (m_cts != null)
                    {
                        m_cts.Dispose();
                    }
                }

                _disposed = true;
            }
        }

        #endregion
    }
}
