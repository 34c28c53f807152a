/*
 * Event data that hands a single IEventedRequest, fixed at construction, to handlers through the
 * Request property.
 */
using System;

namespace Core.Tasks
{
    public class EventedRequestFinishedEventArgs : EventArgs
    {
        private readonly IEventedRequest request;

        public EventedRequestFinishedEventArgs(IEventedRequest request)
        {
            this.request = request;
        }

        public IEventedRequest Request
        {
            get { return request; }
        }
    }
}
