/*
 * Runs one long-running background action at a time and stops it by cooperative cancellation.
 * Start passes the current token to the action, and Stop cancels that token and blocks until the
 * action returns. Stop then disposes the task and the token source and creates a fresh source, so
 * Start can run another action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Monitoring
{
    public class ReadingTaskManager : IReadingTaskManager
    {
        private CancellationTokenSource _tokenSource;
        private Task _task;
        private CancellationToken _token;

        public ReadingTaskManager()
        {
            CreateNewTokenSource();
        }

        #region IReadingTaskManager Members

        /// <inheritdoc />
        public bool IsRunning => _task != null;

        /// <inheritdoc />
        public void Dispose()
        {
            Stop();
            // Disposes the source that Stop just recreated, leaving the token as
            // CancellationToken.None.
            DisposeTokenSource();
        }

        /// <inheritdoc />
        public void Start(Action<object> action)
        {
            if (_task != null || action == null)
            {
                return;
            }

            // The token is passed as the action's state argument so it can cast and poll it; Stop
            // waits indefinitely if the action never does.
            _task = Task.Factory.StartNew(action, _token, _token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <inheritdoc />
        public void Stop()
        {
            if (_task == null)
            {
                return;
            }
            _tokenSource.Cancel();
            try
            {
                Task.WaitAll(_task);
            }
            catch
            {
                /* wait for task to complete; exception not important */
            }
            finally
            {
                DisposeTask();
                DisposeTokenSource();
                // A cancelled source cannot be reset, so without this the next Start would receive
                // an already-cancelled token.
                CreateNewTokenSource();
            }
        }

        #endregion

        private void DisposeTokenSource()
        {
            _token = CancellationToken.None;
            if (_tokenSource == null)
            {
                return;
            }
            _tokenSource.Dispose();
            _tokenSource = null;
        }

        private void DisposeTask()
        {
            if (_task == null)
            {
                return;
            }
            _task.Dispose();
            _task = null;
        }

        private void CreateNewTokenSource()
        {
            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;
        }
    }
}
