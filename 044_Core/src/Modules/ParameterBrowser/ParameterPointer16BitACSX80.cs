/*
 * Represents a 16-bit ACSX80 parameter pointer whose Value holds the group index in bits 8-15 and
 * the parameter index in bits 0-7. Both constructors set PointerType to ParameterPointer. The
 * bit-pointer members inherited from BitPointer are stubs here: BitIndex and BooleanValue return
 * constants, and their setters and SetParameterBooleanValue do nothing. ToString shows only the
 * group and the parameter.
 */
using Core.Lib.BaseClass;
using PublicRes = Core.Properties.Resources;

namespace Core.Modules.ParameterBrowser
{
    public class ParameterPointer16BitACSX80 : BitPointer
    {
        public ParameterPointer16BitACSX80()
        {
            this.PointerType = BitPointerType.ParameterPointer;
        }

        public ParameterPointer16BitACSX80(uint value)
        {
            // Bits above 15 are dropped, so 0x12345678 keeps 0x5678: group 0x56, parameter 0x78.
            this.Value = (value & 65535u);
            this.PointerType = BitPointerType.ParameterPointer;
        }

        public override int BitIndex
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public override bool BooleanValue
        {
            get
            {
                return false;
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
                // Keeps the parameter byte and writes the new group cut to 8 bits; every bit above
                // 15 is cleared.
                this.Value = (this.Value & 255u) | (uint)(((long)value << 8) & 65280L);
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
                // Keeps the group byte; bits above 15 are cleared here as well.
                this.Value = (this.Value & 65280u) | (uint)((long)value & 255L);
            }
        }

        public override void SetBitPointerValue(int groupIndex, int parameterIndex, int bitNumber)
        {
            uint groupField = (uint)((long)groupIndex << 8 & 65280L);
            uint parameterField = (uint)((long)parameterIndex & 255L);
            // bitNumber is ignored, and PointerType stays as the constructor set it.
            this.Value = (groupField | parameterField);
        }

        public override void SetParameterBooleanValue(bool booleanValue)
        {
        }

        public override string ToString()
        {
            return string.Format(PublicRes.ParameterGroupMsg, this.GroupIndex, this.ParameterIndex);
        }
    }
}
