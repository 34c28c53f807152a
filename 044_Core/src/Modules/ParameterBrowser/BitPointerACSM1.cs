/*
 * Reads and builds a 32-bit pointer word whose top two bits tag it as a parameter pointer or a bit
 * pointer, while the plain values 0 and 1 are boolean constants. The constructor classifies an
 * existing word, and SetBitPointerValue and SetParameterBooleanValue each write a complete new
 * word and set PointerType to match. The group, parameter and bit fields are one byte each in the
 * low 24 bits, and the getters, setters and ToString all use them.
 */
using System.Runtime.CompilerServices;
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser
{
    public class BitPointerACSM1 : BitPointer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitPointerACSM1()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BitPointerACSM1(uint value)
        {
            base.Value = value;
            // Bits 30-31 form the tag, so 0x40010203 gives tag 1, a parameter pointer.
            uint tag = (value & 0xC0000000) >> 30;
            switch (tag)
            {
                case 1u:
                    base.PointerType = BitPointerType.ParameterPointer;
                    break;
                case 2u:
                    base.PointerType = BitPointerType.BitPointer;
                    break;
                case 0u:
                    // Only 0 and 1 count as constants, and for tag 3 or any other tag-0 value
                    // PointerType is not assigned here.
                    if (value == 0 || value == 1)
                    {
                        base.PointerType = BitPointerType.ConstantType;
                    }
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string result = string.Empty;
            if (base.PointerType == BitPointerType.ParameterPointer)
            {
                result = string.Format("G{0}.P{1}.B{2}", this.GroupIndex, this.ParameterIndex, this.BitIndex);
            }
            else if (base.PointerType == BitPointerType.ConstantType)
            {
                result = string.Format("B{0}", this.BooleanValue ? "TRUE" : "FALSE");
            }
            // Any other PointerType, including BitPointer, yields an empty string.
            return result;
        }

        public override bool BooleanValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (base.Value & 1u) != 0;
            }
        }

        public override int BitIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Bits 16-23 hold the bit index as a full byte, from 0 to 255.
                return ((int)this.Value & 16711680) >> 16;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uint bitField = (uint)(value << 16) & 16711680u;
                uint otherBits = base.Value & 4278255615u;
                // Masking with 0xFF00FFFF keeps the tag, group and parameter bits unchanged.
                this.Value = (otherBits | bitField);
            }
        }

        public override int GroupIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The group occupies bits 8-15, and its setter keeps the tag bits just as the
                // other setters do.
                return ((int)this.Value & 65280) >> 8;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uint groupField = (uint)(value << 8) & 65280u;
                uint otherBits = base.Value & 4294902015u;
                this.Value = (otherBits | groupField);
            }
        }

        public override int ParameterIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Bits 0-7 hold the parameter index, so setting 259 stores 3.
                return (int)this.Value & 255;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                uint parameterField = (uint)(value & 255);
                uint otherBits = base.Value & 4294967040u;
                this.Value = (otherBits | parameterField);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetBitPointerValue(int groupIndex, int parameterIndex, int bitNumber)
        {
            uint parameterField;
            parameterField = (uint)(parameterIndex & 255);
            uint groupField = (uint)(groupIndex << 8) & 65280u;
            uint bitField = (uint)(bitNumber << 16) & 16711680u;
            // Tag 1 (0x40000000) is ORed in, so group 2, parameter 3 and bit 1 give 0x40010203,
            // which the constructor would also decode as a ParameterPointer.
            this.Value = (1073741824u | parameterField | groupField | bitField);
            base.PointerType = BitPointerType.ParameterPointer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetParameterBooleanValue(bool booleanValue)
        {
            if (booleanValue)
            {
                // Writing exactly 1 or 0 matches the constructor's rule for constants and the bit
                // 0 that BooleanValue reads.
                this.Value = 1u;
            }
            else
            {
                this.Value = 0u;
            }
            base.PointerType = BitPointerType.ConstantType;
        }
    }
}
