/*
 * Event data carrying one settable flag for whether items are updating.
 */
using System;

namespace Core.Events
{
    public class ItemsUpdatingEventArgs : EventArgs
    {
        public bool IsUpdating { get; set; }
    }
}
