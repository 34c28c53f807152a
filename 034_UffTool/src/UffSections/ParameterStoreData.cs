using System;
using System.Runtime.CompilerServices;

namespace UffTool.UffSections
{
    /// <summary>
    /// 32-bit data held together in one place.  We're carrying each even value in a 32-bit value, however,
    /// not reducing space per value through bit ops.
    /// </summary>
    public class ParameterStoreData
    {
        /// <summary>
        /// Bytes 0 to 3 of the stored record. The packed word is built on read by Header, so
        /// changes to these fields show up there without any separate refresh.
        /// </summary>
        public dataHeader DataHeader;                           // Byte 0 - 3
        private uint data;                                      // Byte 4 - 7
        /// <summary>
        /// 32-bit data value which is segmented out into DataHeader, ValueFormatInfo, and data.
        /// </summary>
        public uint Data { [MethodImpl(MethodImplOptions.NoInlining)] get { return data; } [MethodImpl(MethodImplOptions.NoInlining)] set { data = value; } }

        /// <summary>
        /// Bytes 8 to 11. Bits 0 to 7 hold the unit and bits 8 to 15 the display format, and the
        /// five-argument constructor with E_LEGACY_NOT_USED also puts a byte in bits 16 to 23.
        /// </summary>
        private uint uffSection; // Byte 8 - 11
        public uint ValueFormatInfo { [MethodImpl(MethodImplOptions.NoInlining)] get { return uffSection; } [MethodImpl(MethodImplOptions.NoInlining)] private set { uffSection = value; } }

        /// <summary>
        /// Unit value.
        /// </summary>
        public byte Unit { [MethodImpl(MethodImplOptions.NoInlining)] get { return (byte)ValueFormatInfo; } [MethodImpl(MethodImplOptions.NoInlining)] set { ValueFormatInfo = (ValueFormatInfo & 0xFFFFFF00u) | value; } }

        /// <summary>
        /// The setter masks out bits 8 to 15 only, so the unit in the low byte and anything in the
        /// upper half stay as they were. For example, 0x00000305 with a display format of 0x07
        /// becomes 0x00000705.
        /// </summary>
        public byte DisplayFormat { [MethodImpl(MethodImplOptions.NoInlining)] get { return (byte)(this.ValueFormatInfo >> 8); } [MethodImpl(MethodImplOptions.NoInlining)] set { ValueFormatInfo = (ValueFormatInfo & 0xFFFF00FFu) | (uint)(((byte)value << 8)); } }

        /// <summary>
        /// This is packed on every read from DataHeader, with the index in bits 0 to 7, the group
        /// in 8 to 15, the source in 16 to 23 and the data type in 24 to 31. For example, index
        /// 0x12, group 0x03, source 0x01 and type 0x04 give 0x04010312.
        /// </summary>
        public uint Header
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                uint header = 0;

                // 0 - 7       paramIndex (offset in uff)
                header = DataHeader.ParameterIndex;

                // 8 - 15      paramGroup
                if ((int)DataHeader.ParameterGroup > 0)
                {
                    // The shift is done in int before the cast to uint, so a group value of 256 or
                    // more would reach into the source byte. The greater-than-zero test only skips
                    // an OR that would add nothing.
                    header |= (uint)(DataHeader.ParameterGroup << 8);
                }

                // 16-23       paramsrc
                if ((int)DataHeader.ParameterSource > 0)
                {
                    header |= (uint)(DataHeader.ParameterSource << 16);
                }

                // 24 - 31     datatype       
                header |= (uint)(((byte)DataHeader.DataType) << 24);

                // Anything on the data type above a byte has already been cut off by the byte
                // cast, so the type always stays in the top eight bits.
                return header;
            }
        }

        // Constructors ............................................................




        /// <summary>
        /// Create data storage from a 32-bit header, a 32-bit
        /// double-word, followed by 32-bit format and display 
        /// information.  This is the non-fp constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterStoreData(byte index, byte group, ValueDataType dataType, byte paramSrc, uint data, byte unit, byte displayForm)
        {
            // header
            this.DataHeader = new dataHeader();
            this.DataHeader.ParameterIndex = index;
            this.DataHeader.ParameterGroup = group;
            this.DataHeader.DataType = dataType;
            this.DataHeader.ParameterSource = paramSrc;

            // .. and data
            this.Data = data;

            // .. and uff format & unit
            this.ValueFormatInfo = unit;
            // The display format goes into bits 8 to 15 over the unit that was just set. The upper
            // 16 bits stay zero in this constructor.
            this.ValueFormatInfo |= (uint)displayForm << 8;
        }




        /// <summary>
        /// Create Field format and data from o fp integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterStoreData(byte index, byte group, ValueDataType dataType, byte paramSrc, uint data, byte unit, byte displayForm, byte sapNbrForm)
        {
            // header
            this.DataHeader = new dataHeader();
            this.DataHeader.ParameterIndex = index;
            this.DataHeader.ParameterGroup = group;
            this.DataHeader.DataType = dataType;
            this.DataHeader.ParameterSource = paramSrc;

            // .. and data
            this.Data = data;

            // .. and uff format & unit
            this.ValueFormatInfo = unit;
            this.ValueFormatInfo |= (uint)displayForm << 8;

            // Only this data type gets the extra byte in bits 16 to 23. For every other type,
            // sapNbrForm is ignored and the upper half of ValueFormatInfo stays zero.
            if (dataType == ValueDataType.E_LEGACY_NOT_USED)
            {
                this.ValueFormatInfo |= (uint)sapNbrForm << 16;
            }
        }




        /// <summary>
        /// Create Field format and data from o fp integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterStoreData(byte index, byte group, ValueDataType dataType, byte paramSrc, int data, byte unit, byte displayForm)
        {
            // header
            this.DataHeader = new dataHeader();
            this.DataHeader.ParameterIndex = index;
            this.DataHeader.ParameterGroup = group;
            this.DataHeader.DataType = dataType;
            this.DataHeader.ParameterSource = paramSrc;

            // .. and data
            byte[] b = BitConverter.GetBytes(data);
            // This reinterprets the bits of the signed value and does not convert its magnitude,
            // so -1 is stored as 0xFFFFFFFF. Both BitConverter calls use the machine byte order,
            // so they cancel each other out.
            this.Data = BitConverter.ToUInt32(b, 0);

            // .. and uff format & unit
            this.ValueFormatInfo = unit;
            this.ValueFormatInfo |= (uint)displayForm << 8;
        }




        /// <summary>
        /// Create Fp format and data from a floating point 
        /// integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterStoreData(byte index, byte group, ValueDataType dataType, byte paramSrc, float data, byte unit, byte displayForm)
        {
            // header
            this.DataHeader = new dataHeader();
            this.DataHeader.ParameterIndex = index;
            this.DataHeader.ParameterGroup = group;
            this.DataHeader.DataType = dataType;
            this.DataHeader.ParameterSource = paramSrc;

            // .. and data
            byte[] b = BitConverter.GetBytes(data);
            // The raw IEEE 754 single-precision bits are stored here, not a rounded integer. For
            // example, 1.0f is stored as 0x3F800000.
            this.Data = BitConverter.ToUInt32(b, 0);

            // .. and uff format & unit
            this.ValueFormatInfo = unit;
            this.ValueFormatInfo |= (uint)displayForm << 8;
        }




        /// <summary>
        /// Create data storage from a 32-bit header, a 32-bit
        /// double-word, followed by 32-bit format and display 
        /// information.
        /// </summary>
        [Obsolete("This contructor is for testing purposes only")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ParameterStoreData(int header, int[] data, int dataLength)
        {
            // Only the data type, group and index are taken from header. The source byte (bits 16
            // to 23), data and dataLength are not used, so Data and ValueFormatInfo stay zero.
            this.DataHeader = new dataHeader();
            // The shift keeps the sign because header is an int. A header with bit 31 set
            // therefore gives a negative data type value.
            this.DataHeader.DataType = (ValueDataType)(header >> 24);
            this.DataHeader.ParameterGroup = (byte)(header >> 8);
            this.DataHeader.ParameterIndex = (byte)header;
        }
    }
}
