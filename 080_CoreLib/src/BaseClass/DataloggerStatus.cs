/*
 * Sequential-layout snapshot of datalogger state: empty, inited, running and triggered flags,
 * start, stop and trigger times, and a numeric trigger source; defaults are false and
 * DateTime.MinValue.
 */
using System.Runtime.InteropServices;

namespace Core.Lib.BaseClass
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DataloggerStatus
    {
        public bool Empty { get; set; }

        public bool Inited { get; set; }

        public bool Running { get; set; }

        public System.DateTime StartTime { get; set; }

        public System.DateTime StopTime { get; set; }

        public bool Triggered { get; set; }

        public uint TriggeredBy { get; set; }

        public System.DateTime TriggeringTime { get; set; }
    }
}
