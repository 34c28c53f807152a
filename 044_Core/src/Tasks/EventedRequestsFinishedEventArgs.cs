/*
 * Event data that reports whether a batch of evented requests succeeded, together with the
 * requests that were executed.
 */
using System;
using System.Collections.Generic;

namespace Core.Tasks
{
    public class EventedRequestsFinishedEventArgs : EventArgs
    {
        private readonly List<IEventedRequest> executedRequests;

        private readonly bool isSuccess;

        public EventedRequestsFinishedEventArgs(bool isSuccess, IEnumerable<IEventedRequest> executedRequests)
        {
            this.isSuccess = isSuccess;
            // Copies the sequence into a new list, so later changes to the caller's collection do
            // not alter this snapshot; a null sequence throws ArgumentNullException.
            this.executedRequests = new List<IEventedRequest>(executedRequests);
        }

        public List<IEventedRequest> ExecutedRequests
        {
            get { return executedRequests; }
        }

        public bool IsSuccess
        {
            get { return isSuccess; }
        }
    }
}
