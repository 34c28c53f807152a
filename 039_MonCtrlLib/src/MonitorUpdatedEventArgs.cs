/*
 * Event data pairing a list of file names with a monitor mode.
 */
using System;
using System.Collections.Generic;

namespace MonCtrlLib
{
    public class MonitorUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Null unless the creator assigns it; there is no initializer.
        /// </summary>
        public List<string> FileNames { get; set; }
        public MonitorMode Mode { get; set; }
    }
}
