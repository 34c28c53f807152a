/*
 * Abstract source of fault log messages that subclasses must list and refresh. Updated is never
 * raised here, and the start, stop, cancel and clear hooks do nothing unless overridden.
 */
using System;
using System.Collections.Generic;

namespace Core.Lib.BaseClass
{
    public abstract class FaultLogger
    {
        public abstract IList<FaultLogMessage> GetMessages();
        public abstract IList<FaultLogMessage> UpdateMessages();

        public virtual event Action Updated;

        public virtual void StartUpdating() { }
        public virtual void StopUpdating() { }
        public virtual void CancelReading() { }
        public virtual void Clear() { }
    }
}
