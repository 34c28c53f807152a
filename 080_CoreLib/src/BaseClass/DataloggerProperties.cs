/*
 * Sequential-layout value type carrying a datalogger's buffer size, logger type, signal count and
 * a shared list of time levels.
 */
using System.Runtime.InteropServices;

namespace Core.Lib.BaseClass
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DataloggerProperties
    {
        public uint BufferSize { get; set; }

        public DataloggerType LoggerType { get; set; }

        public ushort NumberOfSignals { get; set; }

        public System.Collections.Generic.List<uint> TimeLevels { get; set; }
    }
}
