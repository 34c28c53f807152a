/*
 * Packs an ACSX80 bit pointer into one 32-bit Value. Bits 0-7 hold the parameter index, bits 8-15
 * the group index, bits 16-23 the bit index, bit 28 the inversion flag and bits 29-31 a kind code,
 * and bit 0 also serves as the boolean value. The uint constructor and SetParameterBooleanValue
 * derive PointerType from the kind code through SetValue. SetBitPointerValue instead writes kind 2
 * and sets PointerType itself. The index setters rewrite only their own byte, and ToString picks
 * its text by PointerType.
 */
using Core.Lib.BaseClass;
using Core.Utils;
using PublicRes = Core.Properties.Resources;

namespace Core.Modules.ParameterBrowser
{
    public class BitPointerACSX80 : BitPointer
    {
        public BitPointerACSX80()
        {
        }

        public BitPointerACSX80(uint value)
        {
            // Value is stored before SetValue runs, so PointerType follows the kind bits of the
            // raw word passed in.
            this.Value = value;
            this.SetValue(value);
        }

        public override int BitIndex
        {
            get
            {
                // Reads bits 16-23 (mask 0x00FF0000), so the result lies in 0-255.
                return (int)((this.Value & 16711680u) >> 16);
            }
            set
            {
                // Clears bits 16-23 with 0xFF00FFFF and ors in the new index cut to 8 bits: 300
                // shifts to 0x012C0000, masking keeps 0x002C0000, so BitIndex reads back 44.
                this.Value = ((this.Value & 4278255615u) | (uint)(((long)value << 16) & 16711680L));
            }
        }

        public override bool BooleanValue
        {
            get
            {
                // Bit 0 is also the low bit of ParameterIndex; it acts as a boolean for the
                // 0x20000000 and 0x20000001 words written by SetParameterBooleanValue.
                return (this.Value & 1u) != 0u;
            }
        }

        public override int GroupIndex
        {
            get
            {
                return (int)((this.Value & 65280u) >> 8);
            }
            set
            {
                // Keeps every bit except 8-15 (mask 0xFFFF00FF); the new group index is cut to its
                // low 8 bits.
                this.Value = ((this.Value & 4294902015u) | (uint)(((long)value << 8) & 65280L));
            }
        }

        public override int ParameterIndex
        {
            get
            {
                return (int)(this.Value & 255u);
            }
            set
            {
                // Replaces bits 0-7, which also changes BooleanValue because that property reads
                // bit 0.
                this.Value = ((this.Value & 4294967040u) | (uint)((long)value & 255L));
            }
        }

        public override bool SupportDatatypeSelection
        {
            get
            {
                return false;
            }
        }

        public override bool SupportsInvertBit
        {
            get
            {
                return true;
            }
        }

        public override bool ValueIsInverted
        {
            get
            {
                // Bit 28 (0x10000000) marks inversion and lies just below the 3-bit kind field at
                // bits 29-31.
                return (this.Value & 268435456u) != 0u;
            }
            set
            {
                // For any PointerType other than BitPointer the assignment is ignored. Set
                // inversion after SetBitPointerValue, which sets the type and rebuilds Value with
                // bit 28 clear.
                if (this.PointerType != BitPointerType.BitPointer)
                {
                    return;
                }
                if (value)
                {
                    this.Value |= 268435456u;
                    return;
                }
                // 0xEFFFFFFF clears bit 28 alone.
                this.Value &= 4026531839u;
            }
        }

        public override void SetBitPointerValue(int groupIndex, int parameterIndex, int bitNumber)
        {
            uint groupField = (uint)((long)groupIndex << 8 & 65280L);
            uint parameterField = (uint)((long)parameterIndex & 255L);
            uint bitField = (uint)((long)bitNumber << 16 & 16711680L);
            // 0x40000000 puts kind 2 in bits 29-31, the code SetValue maps to BitPointer. Example:
            // (3, 7, 5) gives 0x40000000 | 0x300 | 0x7 | 0x50000 = 0x40050307.
            this.Value = ((1073741824u | groupField) | parameterField) | bitField;
            this.PointerType = BitPointerType.BitPointer;
        }

        public override void SetParameterBooleanValue(bool booleanValue)
        {
            if (!booleanValue)
            {
                // 0x20000000 is kind 1 (BooleanType) with bit 0 clear; 0x20000001 below sets bit
                // 0, so BooleanValue reads true.
                this.Value = 536870912u;
            }
            else
            {
                this.Value = 536870913u;
            }
            // Re-derives PointerType from the new word, which makes it BooleanType.
            this.SetValue(this.Value);
        }

        public override string ToString()
        {
            string result = string.Empty;
            if (this.PointerType == BitPointerType.BitPointer)
            {
                // The format resource receives the group, parameter and bit index in that order.
                result = string.Format(PublicRes.DataTypeMsg, this.GroupIndex, this.ParameterIndex, this.BitIndex);
            }
            else if (this.PointerType == BitPointerType.BooleanType)
            {
                result = string.Format(PublicRes.Int16, this.BooleanValue ? PublicRes.Ajust : PublicRes.Shore);
            }
            else if (this.PointerType == BitPointerType.Undefined)
            {
                // Undefined appends the raw Value as a decimal number.
                result = PublicRes.Boolean + this.Value.ToString();
            }
            else if (this.PointerType == BitPointerType.ApplicationPointer)
            {
                // Application and adaptive-program pointers return at once, so the inverted suffix
                // is never added for them.
                return TranslationHelper.ApplicationPtr();
            }
            else if (this.PointerType == BitPointerType.AdaptiveProgramPointer)
            {
                return TranslationHelper.AdaptivePtr();
            }
            // A ParameterPointer matches no branch above and reaches this point with an empty
            // result.
            if (this.ValueIsInverted)
            {
                result = result + PublicRes.inverted;
            }
            return result;
        }

        private void SetValue(uint value)
        {
            // The top three bits (mask 0xE0000000) hold a kind code from 0 to 7.
            uint kind = (value & 3758096384u) >> 29;
            if (kind == 0u)
            {
                this.PointerType = BitPointerType.Undefined;
                return;
            }
            if (kind == 1u)
            {
                this.PointerType = BitPointerType.BooleanType;
                return;
            }
            if (kind == 2u)
            {
                this.PointerType = BitPointerType.BitPointer;
                return;
            }
            if (kind == 3u)
            {
                this.PointerType = BitPointerType.ParameterPointer;
                return;
            }
            if (kind == 4u)
            {
                this.PointerType = BitPointerType.ApplicationPointer;
                return;
            }
            // Codes 6 and 7 match no branch, so PointerType keeps the value it had before the
            // call.
            if (kind == 5u)
            {
                this.PointerType = BitPointerType.AdaptiveProgramPointer;
            }
        }
    }
}
