/*
 * Writes numbers and strings with their byte order changed: integers pass through
 * BinaryHelper.InvertBytes before the base write, floats are reversed, and strings become
 * zero-padded 4-byte blocks passed through BinaryHelper.Invert32Blocks.
 */
using System;
using System.IO;
using System.Linq;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.BinaryIO
{
    public class LittleEndianBinaryWriter : String32AppendBinaryWriter
    {
        public LittleEndianBinaryWriter(Stream stream) : base(stream)
        {
        }

        public override void Write(uint value)
        {
            var b = BinaryHelper.InvertBytes(value);
            base.Write(b);
        }

        public override void Write(ushort value)
        {
            var b = BinaryHelper.InvertBytes(value);
            base.Write(b);
        }

        public override void Write(string value)
        {
            // Casting keeps only each char's low 8 bits; the padding loop then turns "abcde" (5
            // bytes) into 8 bytes, while an empty string gains none.
            var bytes = value.ToCharArray().Select(x => (byte)x).ToList();
            for (int i = bytes.Count; i % 4 != 0; i++)
            {
                bytes.Add(0);
            }

            var paddedBytes = bytes.ToArray();
            var orderedArray = BinaryHelper.Invert32Blocks(paddedBytes);
            Write(orderedArray);
        }

        public override void Write(float value)
        {
            // BitConverter returns the bytes in the machine's order, and reversing swaps all four.
            var bytes = Enumerable.Reverse(BitConverter.GetBytes(value));
            Write(bytes.ToArray());
        }
    }
}
