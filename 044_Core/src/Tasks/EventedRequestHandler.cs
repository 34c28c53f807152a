/*
 * Counts outstanding requests with a CountdownEvent that holds one extra guard count while the
 * batch is being started. A background task drops that guard count and then waits for the rest.
 * Completion handlers, Reset and the task share the lock, the pending countdown and the started
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Tasks
{
    /// <summary>
    /// Runs a batch of requests and waits, in the background, until each has raised OperationFinished
    /// or the timeout has passed; then raises ExecutionFinished once, successful only when every
    /// started request finished in time.
    /// </summary>
    public class EventedRequestHandler : IEventedRequestHandler
    {
        private readonly object lockObject = new object();
        private List<IEventedRequest> executed = new List<IEventedRequest>();
        private CountdownEvent pending;

        public event EventHandler<EventedRequestsFinishedEventArgs> ExecutionFinished;

        public bool IsProcessing { get; private set; }

        public void ExecuteAsync(IEnumerable<IEventedRequest> requests, int timeoutMs)
        {
            List<IEventedRequest> started;
            CountdownEvent countdown;
            lock (lockObject)
            {
                if (IsProcessing)
                    throw new InvalidOperationException("A batch of requests is being processed already.");
                IsProcessing = true;
                // The starting count of 1 keeps the countdown from reaching zero while requests
                // are still being added. For example, with three requests of which two start, the
                // count goes 1 to 4 and back to 3. The guard signal leaves 2, and two finishes
                // bring it to 0.
                pending = countdown = new CountdownEvent(1);
                executed = new List<IEventedRequest>();
                foreach (IEventedRequest request in requests)
                {
                    // The handler is attached before Execute, so a request that finishes inside
                    // Execute is still counted. Monitor lets the same thread re-enter the lock.
                    request.OperationFinished += OnOperationFinished;
                    countdown.AddCount();
                    if (request.Execute())
                    {
                        executed.Add(request);
                    }
                    else
                    {
                        request.OperationFinished -= OnOperationFinished;
                        countdown.Signal();
                    }
                }
                // A copy, so the list given to ExecutionFinished stays apart from the field that
                // Reset and the next batch replace.
                started = executed.ToList();
            }

            Task.Run(() =>
            {
                countdown.Signal();
                // With an empty batch the guard signal alone sets the event, and the batch
                // succeeds at once. A timeoutMs of -1 waits without limit.
                bool isSuccess = countdown.Wait(timeoutMs);
                lock (lockObject)
                {
                    foreach (IEventedRequest request in started)
                        request.OperationFinished -= OnOperationFinished;
                    IsProcessing = false;
                }
                // The event is raised outside the lock, after IsProcessing is cleared, so a
                // handler can start a new batch.
                ExecutionFinished?.Invoke(this, new EventedRequestsFinishedEventArgs(isSuccess, started));
            });
        }

        public void Reset()
        {
            lock (lockObject)
            {
                foreach (IEventedRequest request in executed)
                    request.OperationFinished -= OnOperationFinished;
                executed = new List<IEventedRequest>();
                // Clearing pending makes late completions signal nothing. A batch that is still
                // waiting then ends on timeout unless its count had already reached zero.
                pending = null;
                IsProcessing = false;
            }
        }

        public void Dispose()
        {
            Reset();
        }

        private void OnOperationFinished(object sender, EventedRequestFinishedEventArgs e)
        {
            lock (lockObject)
            {
                ((IEventedRequest)sender).OperationFinished -= OnOperationFinished;
                // The IsSet check keeps Signal from throwing once the count is already zero.
                if (pending != null && !pending.IsSet)
                    pending.Signal();
            }
        }
    }
}
