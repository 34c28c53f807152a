namespace Core.Lib.BaseClass
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Bits field class for the <see cref="Strings.STR_COMMAND"/> AC system field.
    /// </summary>
    public class ACSX80CommandBitField : BitField
    {
        /// <summary>
        /// Gets or sets bit status of the battery charging permission.
        /// </summary>
        public bool BIT_Charging
        {
            // Charging permission is bit 15 of the command word.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => GetBitStatus(15);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetBitStatus(15, value);
        }

        /// <summary>
        /// Gets or sets bit status of the control request.
        /// </summary>
        public bool BIT_RequestControl
        {
            // Bits 30 and 31 are the two highest bits of a 32-bit word, so setting either one
            // makes the word exceed int.MaxValue.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => GetBitStatus(30);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetBitStatus(30, value);
        }

        /// <summary>
        /// Gets or sets bit status of the reference request.
        /// </summary>
        public bool BIT_RequestReference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => GetBitStatus(31);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetBitStatus(31, value);
        }

        /// <summary>
        /// Gets or sets bit status of the reset.
        /// </summary>
        public bool BIT_Reset
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => GetBitStatus(7);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetBitStatus(7, value);
        }

        /// <summary>
        /// Gets or sets bit status of the run enable.
        /// </summary>
        public bool BIT_RunEnable
        {
            // Run enable is bit 9; bit 8 is not exposed by this class.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => GetBitStatus(9);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetBitStatus(9, value);
        }

        /// <summary>
        /// Gets or sets bit status of the start stop state.
        /// </summary>
        public bool BIT_Start
        {
            // Bit 0 carries start when set and stop when cleared.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => GetBitStatus(0);
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetBitStatus(0, value);
        }

        /// <summary>
        /// Gets or sets the stop mode.
        /// </summary>
        public int StopMode
        {
            // Stop mode is a 3-bit field in bits 1 to 3, so it reads in the range 0 to 7; bits 1,
            // 2 and 3 with values 1, 0, 1 give 5.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int result = 0;

                if (GetBitStatus(1))
                {
                    result |= 0x01;
                }

                if (GetBitStatus(2))
                {
                    result |= 0x02;
                }

                if (GetBitStatus(3))
                {
                    result |= 0x04;
                }

                return result;
            }

            // Only the low three bits of value are kept, so 8 writes 0 and -1 writes 7, and no
            // exception is ever thrown.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetBitStatus(1, (value & 0x01) != 0);
                SetBitStatus(2, (value & 0x02) != 0);
                SetBitStatus(3, (value & 0x04) != 0);
            }
        }
    }
}
