/*
 * Bit masks for a status flag word; List is bit 2, value 4.
 */
using System.Collections.Generic;

namespace Core.Utils
{
    public enum StatusFlagBitMask
    {
        List = 1 << 2,
    }
}
