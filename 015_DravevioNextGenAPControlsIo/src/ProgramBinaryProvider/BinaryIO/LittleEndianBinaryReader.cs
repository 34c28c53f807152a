/*
 * Wraps BinaryReader so that unsigned 16- and 32-bit integers and strings pass through
 * BinaryHelper.InvertBytes and singles have their four bytes reversed; all other reads are
 * inherited unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.BinaryIO
{
    public class LittleEndianBinaryReader : BinaryReader
    {
        public LittleEndianBinaryReader(Stream input)
            : base(input)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UInt32 ReadUInt32()
        {
            return BinaryHelper.InvertBytes(base.ReadUInt32());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UInt16 ReadUInt16()
        {
            return BinaryHelper.InvertBytes(base.ReadUInt16());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override String ReadString()
        {
            return BinaryHelper.InvertBytes(base.ReadString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Single ReadSingle()
        {
            // Stream bytes 3F 80 00 00 become 00 00 80 3F, which BitConverter turns into 1.0 on a
            // little-endian host.
            return BitConverter.ToSingle(Enumerable.Reverse(base.ReadBytes(4)).ToArray(), 0);
        }
    }
}
