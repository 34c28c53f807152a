/*
 * Static helpers for binary layout work: sizing values in bytes and in 4-byte blocks, reversing
 * the byte order of integers, strings and arrays, reading single bits, and comparing version
 * numbers by their top two bytes. The version check builds on GetMajor and GetMinor, and the
 * string block count builds on the private ASCII byte length. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Dravevio.NextGenAP.Controls.Io
{
    public static class BinaryHelper
    {
        #region Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint GetLength(uint value)
        {
            // BitConverter yields 4 bytes for any uint, so this always returns 4; the argument
            // only selects the overload.
            return (uint)BitConverter.GetBytes(value).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static uint GetLength(string value)
        {
            // A null string counts as zero bytes, so its block count comes out as 0.
            if (value == null)
                return 0u;

            // ASCII encodes each char as one byte, so the result equals the character count.
            return (uint)Encoding.ASCII.GetBytes(value).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetNumberOf32BitBlocks(byte[] value)
        {
            // Plain division with no rounding, so a 6-byte array gives 1.5 blocks; a null array
            // throws.
            return (float)value.Length / 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetNumberOf32BitBlocks(uint value)
        {
            // Always 4 / 4 = 1.
            return (float)GetLength(value) / 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Get32BitBlocksInBytes(uint length32BitBlocks)
        {
            // Inverse of the block counts: 3 blocks give 12 bytes.
            return (float)length32BitBlocks * 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Get32BitBlocksInBytes(ushort length32BitBlocks)
        {
            return (float)length32BitBlocks * 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float Get32BitBlocksInBytes(float length32BitBlocks)
        {
            // Fractional counts pass straight through, so 0.5 gives 2 and 1.5 gives 6.
            return (float)length32BitBlocks * 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetNumberOf32BitBlocks(ushort value)
        {
            // A ushort is 2 bytes, so this always returns 0.5.
            return (float)BitConverter.GetBytes(value).Length / 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetNumberOf32BitBlocks(float value)
        {
            // A float is 4 bytes, so this always returns 1.
            return (float)BitConverter.GetBytes(value).Length / 4;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float GetNumberOf32BitBlocks(string value)
        {
            // Rounds up so a partial block counts as a whole one: "hello" is 5 bytes, 5 / 4 =
            // 1.25, giving 2; an empty or null string gives 0.
            return (float)Math.Ceiling((float)GetLength(value) / 4);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint InvertBytes(uint value)
        {
            //big to little endian or vice versa
            uint b0, b1, b2, b3;
            b0 = (value & 0x000000ff) << 24;
            b1 = (value & 0x0000ff00) << 8;
            b2 = (value & 0x00ff0000) >> 8;
            b3 = (value & 0xff000000) >> 24;
            // Each byte moves to its mirrored position, and the masks don't overlap, so adding
            // equals OR: 0x11223344 becomes 0x44332211.
            return b0 + b1 + b2 + b3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort InvertBytes(ushort value)
        {
            //big to little endian or vice versa
            int b0, b1;
            b0 = (value & 0x00ff) >> 0;
            b1 = (value & 0xff00) >> 8;
            // The two bytes swap places: 0x1234 becomes 0x3412.
            return (ushort)((b0 << 8) + (b1 << 0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string InvertBytes(string value)
        {
            // Null, empty and whitespace-only strings come back exactly as given.
            if (String.IsNullOrWhiteSpace(value))
                return value;

            // Reverses characters, not encoded bytes: "abc" becomes "cba".
            var charArray = value.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] InvertBytes(byte[] data)
        {
            if (data is null)
                return null;

            // Returns a new reversed array and leaves the input as it was.
            return Enumerable.Reverse(data).ToArray();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] Invert32Blocks(byte[] data)
        {
            if (data is null)
                return null;

            // Lengths that are not a multiple of 4 give null rather than a partial result; an
            // empty array passes and yields an empty array.
            if (data.Length % 4 != 0)
                return null;

            double blockCount = data.Length / 4.0;
            var invertedBlockList = new List<byte[]>();

            byte[] currentInvertedBlock;
            for (int i = 0; i < blockCount; i++)
            {
                currentInvertedBlock = new byte[4];

                currentInvertedBlock[0] = data[i * 4 + 0];
                currentInvertedBlock[1] = data[i * 4 + 1];
                currentInvertedBlock[2] = data[i * 4 + 2];
                currentInvertedBlock[3] = data[i * 4 + 3];

                // Each group is reversed on its own while the groups keep their order:
                // {1,2,3,4,5,6,7,8} becomes {4,3,2,1,8,7,6,5}.
                invertedBlockList.Add(Enumerable.Reverse(currentInvertedBlock).ToArray());
            }

            return invertedBlockList.SelectMany(x => x).ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte GetMajor(uint version)
        {
            // BitConverter follows machine byte order; on little-endian hardware index 3 is the
            // most significant byte, so 0x01020304 gives major 1.
            var byteArray = BitConverter.GetBytes(version);
            if (byteArray.Length == 4)
                return byteArray[3];

            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte GetMinor(uint version)
        {
            var byteArray = BitConverter.GetBytes(version);
            // On little-endian hardware index 2 is the second-highest byte, so 0x01020304 gives
            // minor 2.
            if (byteArray.Length == 4)
                return byteArray[2];

            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBit(this byte b, int bitNumber)
        {
            // Bit numbers outside 0 to 7 read as false instead of throwing.
            if (bitNumber < 0 || bitNumber >= 8)
                return false;

            // Bit 0 is the least significant bit: 0x05 has bits 0 and 2 set.
            return (b & (1 << bitNumber)) != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsVersionSupported(List<uint> supportedVersions, uint version)
        {
            var major = GetMajor(version);
            var minor = GetMinor(version);
            // Only major and minor are compared, so the low two bytes are ignored: 0x01020304
            // matches a supported 0x0102FFFF. The loop returns on the first match.
            foreach (var supportedVersion in supportedVersions)
            {
                var supportedMajor = GetMajor(supportedVersion);
                var supportedMinor = GetMinor(supportedVersion);
                if (major == supportedMajor && minor == supportedMinor)
                    return true;
            }
            return false;
        }
        #endregion
    }
}
