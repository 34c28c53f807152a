/*
 * Event data carrying a single settable checked flag.
 */
using System;

namespace Core.Events
{
    public class CheckedEventArgs : EventArgs
    {
        public bool IsChecked { get; set; }
    }
}
