using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// This static class provides utility methods for setting the state of a bit of an integer to 1 (set) or 0 (unset).
    /// </summary>
    public static class BitUtils
    {
        /// <summary>
        /// Sets the bit at the specified position to 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint SetBit(this uint value, int bitIndex)
        {
            // C# masks a shift count on an int to its low five bits, so bitIndex 32 sets bit 0 and
            // 33 sets bit 1; 31 gives 0x80000000 after the cast.
            var bit = (uint)(1 << bitIndex);
            value |= bit;
            return value;
        }

        /// <summary>
        /// Sets the bit at the specified position to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint UnsetBit(this uint value, int bitIndex)
        {
            var bit = (uint)(1 << bitIndex);
            value &= ~bit;
            return value;
        }

        /// <summary>
        /// Gets the bit value (0 or 1) at a given position.
        /// </summary>
        /// <returns>The bit at the given position.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint GetBit(this uint value, int bitNumber)
        {
            // Shift binds tighter than &, so this is (value >> bitNumber) & 1; for 0b1010 and
            // bitNumber 1 the result is 1.
            return value >>  bitNumber & 1;
        }


        /// <summary>
        /// Convertes a <see cref="BitArray"/> to its integer value
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int FromBitArray(BitArray bitArray)
        {
            // An int holds only 32 bits, so a longer array cannot be copied into one element.
            if (bitArray.Length > 32)
                throw new ArgumentException("argument is too big");

            var result = new int[1];
            // Bit 0 of the array becomes the least significant bit, so bits {1,0,1} give 5.
            bitArray.CopyTo(result, 0);

            return result[0];
        }
    }
}
