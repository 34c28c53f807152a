/*
 * Holds one fault entry's id, group and parameter in both signed and unsigned 16-bit forms, plus
 * two flags. It carries data only and has no logic.
 */
using System;

namespace UffTool
{
    public class FaultDataItem
    {
        public const int Size = 2;
        public FaultDataItem()
        {
            Unsigned = false;
        }

        public Int16 Id { get; set; }
        public Int16 Group { get; set; }
        public Int16 Parameter { get; set; }
        public bool LogDisplayInfoAlways { get; set; }
        public bool Unsigned { get; set; }
        public UInt16 UId { get; set; }
        public UInt16 UGroup { get; set; }
        public UInt16 UParameter { get; set; }
    }
}
