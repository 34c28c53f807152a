namespace Core.Modules.ParameterBrowser
{
    using Core.Lib.BaseClass;
    using System;

    /// <summary>
    /// Pointer Telegram Definitions for ACSX80
    ///  Bit #	Hex value	Description
    ///  29-31	E000 0000	Pointer type
    ///  28	    1000 0000	Inverted value (bit pointer only)
    ///  8-15	0000 FF00	Pointer to Parameter group index
    ///  0-7	    0000 00FF	Pointer to Parameter index
    /// </summary>
    public class ParameterPointerACSX80 : BitPointer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterPointerACSX80"/> class.
        /// </summary>
        public ParameterPointerACSX80()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterPointerACSX80"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public ParameterPointerACSX80(uint value)
        {
            // The raw word is kept as given; the properties below read their fields back out of
            // it.
            this.Value = value;

            // Bits 29-31 hold the pointer kind, so the shift leaves a value from 0 to 7. For
            // example, 0x4000_0A05 gives 2.
            var pointerType = (value & 0xE000_0000) >> 29;

            // Kinds 6 and 7 match no case, so the constructor does not assign PointerType for
            // them.
            switch (pointerType)
            {
                case 0:
                    this.PointerType = BitPointerType.Undefined;
                    break;

                case 1:
                    this.PointerType = BitPointerType.ParameterPointer;
                    break;

                case 2:
                    this.PointerType = BitPointerType.BitPointer;
                    break;

                case 3:
                    this.PointerType = BitPointerType.ConstantType;
                    break;

                case 4:
                    this.PointerType = BitPointerType.ApplicationPointer;
                    break;

                case 5:
                    this.PointerType = BitPointerType.AdaptiveProgramPointer;
                    break;
            }
        }

        /// <summary>
        /// Bits the index.
        /// </summary>
        /// <value>
        /// The bit index.
        /// </value>
        public override int BitIndex 
        { 
            // This family carries no bit index in the word, so the getter always reports 0 and the
            // setter discards the value.
            get => 0; 
            set { } 
        }

        /// <summary>
        /// Gets a value indicating whether [boolean value].
        /// </summary>
        /// <value>
        /// <c>true</c> if [boolean value]; otherwise, <c>false</c>.
        /// </value>
        public override bool BooleanValue 
        { 
            get => false; 
        }

        /// <summary>
        /// Gets the group index.
        /// </summary>
        /// <value>
        /// The group index.
        /// </value>
        public override int GroupIndex 
        { 
            // Bits 8-15 hold the group. For example, 0x4000_0A05 gives 10.
            get => (int)(this.Value & 0x0000_FF00) >> 8;
            // The assignment replaces only bits 8-15 and keeps the other fields. Only the low 8
            // bits of the argument are kept.
            set => this.Value = (this.Value & 0xFFFF_00FFU) | (uint)((value << 8) & 0x0000_FF00);
        }

        /// <summary>
        /// Gets the index of the parameter.
        /// </summary>
        /// <value>
        /// The index of the parameter.
        /// </value>
        public override int ParameterIndex 
        { 
            // Bits 0-7 hold the parameter index. For example, 0x4000_0A05 gives 5.
            get => (int)this.Value &0x0000_00FF;
            // This replaces only bits 0-7 and keeps the other fields. Values
            // above 255 wrap, so 260 becomes 4.
            set => this.Value = (this.Value & 0xFFFF_FF00U) | (uint)(value&0x0000_00FF);
        }

        /// <summary>
        /// Gets a value indicating whether [supports invert bit].
        /// </summary>
        /// <value>
        /// <c>true</c> if [supports invert bit]; otherwise, <c>false</c>.
        /// </value>
        public override bool SupportsInvertBit 
        { 
            get => true; 
        }

        /// <summary>
        /// Gets a value indicating whether [value is inverted].
        /// </summary>
        /// <value>
        /// <c>true</c> if [value is inverted]; otherwise, <c>false</c>.
        /// </value>
        public override bool ValueIsInverted 
        { 
            // Bit 28 is read regardless of pointer kind.
            get => (this.Value & 0x1000_0000U) != 0; 
            set
            {
                // The flag is only written for bit pointers; for any other kind the assignment is
                // ignored.
                if (this.PointerType == BitPointerType.BitPointer)
                {
                    if (value)
                    {
                        this.Value |= 0x1000_0000U;
                    }
                    else
                    {
                        // The mask clears only bit 28 and keeps every other field.
                        this.Value &= 0xEFFF_FFFFU;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the bit pointer value.
        /// </summary>
        /// <param name="groupIndex">Index of the group.</param>
        /// <param name="parameterIndex">Index of the parameter.</param>
        /// <param name="bitNumber">The bit number.</param>
        public override void SetBitPointerValue(int groupIndex, int parameterIndex, int bitNumber)
        {
            // Group and parameter are each truncated to 8 bits, so 256 becomes 0. The bit number
            // is not stored.
            var groupValue = (uint)((groupIndex << 8) & 0x0000_FF00);
            var parameterValue = (uint)(parameterIndex & 0x0000_00FF);

            // 0x4000_0000 puts kind 2 in bits 29-31, which the constructor decodes as BitPointer.
            // Any previous inversion flag is dropped.
            this.Value = 0x4000_0000 | groupValue | parameterValue;
            this.PointerType = BitPointerType.BitPointer;
        }

        /// <summary>
        /// Sets the parameter boolean value.
        /// </summary>
        /// <param name="booleanValue">if set to <c>true</c> [boolean value].</param>
        public override void SetParameterBooleanValue(bool booleanValue)
        {
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            string result;

            switch (this.PointerType)
            {
                case BitPointerType.BitPointer:
                    // Rendered with a leading space. For example, 0x4000_0A05 becomes " 10.5".
                    result = string.Format(" {0}.{1}", this.GroupIndex, this.ParameterIndex);
                    break;

                case BitPointerType.ApplicationPointer:
                    result = Core.Utils.TranslationHelper.ApplicationPtr();
                    break;

                case BitPointerType.AdaptiveProgramPointer:
                    result = Core.Utils.TranslationHelper.AdaptivePtr();
                    break;

                // Not-defined, parameter and constant pointers, and kinds with no assigned type,
                // render as an empty string.
                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }
    }
}
