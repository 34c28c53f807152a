// Stand-in for Prism 5 (DataEventArgs): written from the suite's callers.
using System;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    /// <summary>Event arguments that carry one value.</summary>
    public class DataEventArgs<TData> : EventArgs
    {
        public DataEventArgs(TData value)
        {
            Value = value;
        }

        public TData Value { get; }
    }
}
