/*
 * Event arguments recording whether log on/off is allowed; the value is fixed at construction.
 */
using System;

namespace Core.Lib.Events
{
    public class LogOnOffPrivilegeChangeEventArgs : EventArgs
    {
        public LogOnOffPrivilegeChangeEventArgs(bool allowed)
        {
            IsAllowed = allowed;
        }

        public bool IsAllowed { get; }
    }
}
