/*
 * Decodes and encodes a 32-bit pointer word as either a signed 16-bit constant or a
 * group/parameter/bit reference, keeping the whole word in base.Value. Bit 22 selects the kind:
 * the constructor reads it to set PointerType, and ToString, ConstantValue and SetBitPointerValue
 * test or set it. The index properties each rewrite one field with a mask and leave every other
 * bit in place, including bits 22 and 23.
 */
using System.Runtime.CompilerServices;
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser
{
    public class BitPointerACS800 : BitPointer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitPointerACS800()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitPointerACS800(uint value)
        {
            base.Value = value;

            // Bit 22 (0x400000) marks a constant, so 0x00400005 becomes ConstantType and
            // 0x00810203 becomes a BitPointer.
            if ((value & 4194304u) == 0)
            {
                base.PointerType = BitPointerType.BitPointer;
            }
            else
            {
                base.PointerType = BitPointerType.ConstantType;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string result = string.Empty;
            if (base.PointerType == BitPointerType.ConstantType)
            {
                // The cast to short sign-extends the low 16 bits, so the word 0x40FFFF prints as
                // B-1.
                result = string.Format("B{0}", (short)(base.Value & 0xFFFF));
            }
            else
            {
                // Bit 23 supplies the TRUE/FALSE prefix, so 0x00810203 prints TRUE/G2.P3.B1.
                if ((base.Value & 0x800000) != 0)
                {
                    result = "TRUE";
                }
                else
                {
                    result = "FALSE";
                }

                result += string.Format("/G{0}.P{1}.B{2}", GroupIndex, ParameterIndex, BitIndex);
            }

            return result;
        }

        public override bool BooleanValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // This is always false in this format, and the TRUE/FALSE text in ToString comes
                // from bit 23 instead.
                return false;
            }
        }

        public override int ConstantValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (short)((uint)base.Value & 0xFFFFu);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Setting 5 stores 0x400005, so bit 22 marks the constant and the getter returns 5
                // again.
                base.Value = (uint)((int)value | 0x400000);
                base.PointerType = BitPointerType.ConstantType;
            }
        }

        public override int BitIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Bits 16-20 hold the bit index, which gives a range of 0 to 31.
                return ((int)base.Value & 0x1F0000) >> 16;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Values above 31 keep only their low five bits, so 33 is stored as 1.
                uint bitField = (uint)(value << 16) & 0x1F0000u;
                uint otherBits = base.Value & 0xFFE0FFFFu;
                base.Value = (otherBits | bitField);
            }
        }

        public override int GroupIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Bits 8-15 hold the group, and the setter keeps only the low byte, so setting 258
                // stores 2.
                return ((int)base.Value >> 8) & 0xFF;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uint groupField = (uint)(value << 8) & 0xFF00u;
                uint otherBits = base.Value & 0xFFFF00FFu;
                base.Value = (otherBits | groupField);
            }
        }

        public override int ParameterIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Bits 0-7 hold the parameter index.
                return (int)base.Value & 0xFF;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uint parameterField = (uint)(value & 0xFF);
                uint otherBits = base.Value & 0xFFFFFF00u;
                base.Value = (otherBits | parameterField);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetBitPointerValue(int groupIndex, int parameterIndex, int bitNumber)
        {
            // A value that was a constant is reset first, so bit 22 and its high bits are cleared
            // and it decodes as a parameter bit pointer when rebuilt from Value.
            if ((base.Value & 4194304u) != 0)
            {
                base.Value = 0u;
            }

            this.GroupIndex = groupIndex;
            this.ParameterIndex = parameterIndex;
            this.BitIndex = bitNumber;
            // The type is set here because none of the field setters change PointerType.
            base.PointerType = BitPointerType.BitPointer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParameterBooleanValue(bool booleanValue)
        {
        }
    }
}
