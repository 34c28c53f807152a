/*
 * Declares a disposable handler that runs a batch of requests under a timeout in milliseconds. It
 * signals ExecutionFinished and can be reset.
 */
using System;
using System.Collections.Generic;

namespace Core.Tasks
{
    public interface IEventedRequestHandler : IDisposable
    {
        event EventHandler<EventedRequestsFinishedEventArgs> ExecutionFinished;

        bool IsProcessing { get; }

        void ExecuteAsync(IEnumerable<IEventedRequest> requests, int timeoutMs);
        void Reset();
    }
}
