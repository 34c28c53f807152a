/*
 * Packs a parameter pointer into one 32-bit value, with the parameter index in bits 0–7, the group
 * index in bits 8–15 and a datatype selector bitmask in bits 16–23. Each setter replaces only its
 * own byte, the getters decode those bytes, and ToString renders them as "group.parameter (type)".
 */
using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser
{
    class ParameterPointerIndexDatatypeACSX80 : BitPointer
    {
        public ParameterPointerIndexDatatypeACSX80()
        {
            PointerType = BitPointerType.IndexDatatypePointer;
        }
        public ParameterPointerIndexDatatypeACSX80(uint value)
        {
            PointerType = BitPointerType.IndexDatatypePointer;
            Value = value;
        }

        public override int BitIndex { get => 0; set { } }

        public override bool BooleanValue => false;

        /// <summary>
        /// The shifted value is masked to 8 bits, so a group of 0x1A5 is stored as 0xA5, and the
        /// other bytes are kept.
        /// </summary>
        public override int GroupIndex { get => (int)((Value & 0xFF00) >> 8); set { uint val = (uint)(value << 8 & 0x0000FF00); Value = (uint)(Value & 0xFFFF00FF | val); } }

        public override int ParameterIndex { get => (int)(Value >> 0 & 0xFF); set { uint val = (uint)(value << 0 & 0x000000FF); Value = (uint)(Value & 0xFFFFFF00 | val); } }


        public override int SelectedDatatype 
        { 
            get 
            {
                uint selectedBits = (Value >> 16) & (0xFF);
                uint bitfield = 0x1;
                // Bits 0, 2 and 4 are tested in that order, and the first one set wins. The setter
                // writes 0x3, 0xC or 0x10, so 0, 1 and 2 read back as written.
                if ((selectedBits & bitfield) != 0)
                    return 0;
                bitfield <<= 2;
                if ((selectedBits & bitfield) != 0)
                    return 1;
                bitfield <<= 2;
                if ((selectedBits & bitfield) != 0)
                    return 2;
                return 0;
            }
            set 
            {
                uint bits = 0;
                switch (value)
                {
                    case 0:
                        bits |= 0x3;
                        break;
                    case 1:
                        bits |= 0xC;
                        break;
                    case 2:
                        bits |= 0x10;
                        break;
                    // Any other value clears the selector, which the getter then reads as 0.
                    default:
                        bits = 0;
                        break;
                }
                if (PointerType == BitPointerType.IndexDatatypePointer)
                {
                    // The selector byte is cleared before the OR so that an earlier selection does
                    // not stay set.
                    Value = (uint)(Value & 0xFF00FFFF);
                    Value = (uint)(Value | (uint)(bits<<16)); 
                }
            }
        }

        public override bool SupportDatatypeSelection => true;

        public override bool SupportsInvertBit => false;

        /// <summary>
        /// This overwrites the whole value, so it clears the datatype selector and ignores
        /// bitNumber. For example, group 3 and parameter 5 give 0x305.
        /// </summary>
        public override void SetBitPointerValue(int groupIndex, int parameterIndex, int bitNumber) { Value = (uint)(groupIndex * 256 + parameterIndex); PointerType = BitPointerType.IndexDatatypePointer; }
        public override void SetParameterBooleanValue(bool booleanValue) {}
        public override string ToString()
        {
            if (PointerType != BitPointerType.IndexDatatypePointer)
                return string.Empty;
            string dataType;
            uint select = (Value >> 16) & 0xFF;
            // Bits 0–1 give "B ", bits 2–3 give "DW " and bit 4 gives "R ", which yields output
            // such as "3.5 (DW )".
            if ((select & 1) != 0)
                dataType = "B ";
            else if (((select >> 1)&1) != 0)
                dataType = "B ";
            else if (((select >> 2)&1) != 0)
                dataType = "DW ";
            else if (((select >> 3)&1) != 0)
                dataType = "DW ";
            else if (((select >> 4)&1) != 0)
                dataType = "R ";
            else
                dataType = "";
            return string.Format("{0}.{1} ({2})", GroupIndex, ParameterIndex, dataType);
        }
    }
}
