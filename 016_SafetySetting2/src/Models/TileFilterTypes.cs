/*
 * Bit flags for tile filters that combine with bitwise OR; None is 0 and each other member is a
 * single bit.
 */
using System;

namespace SafetySetting2.Models
{
    [Flags]
    public enum TileFilterTypes
    {
        None = 0,
        All = 1,
        EmergencyStop = 2,
        MaximumSpeed = 4,
        SpeedLimit = 8,
        StopCategory1 = 0x10
    }
}
