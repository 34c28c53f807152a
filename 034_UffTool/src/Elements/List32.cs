/*
 * Encodes and decodes a List32 element as a header word, a table of 32-bit values and 16-bit
 * parameter indices packed two per word. The constructor with arguments and DeSerialize both fill
 * the properties, set Size and allocate Data, then call SerializeList32, which rewrites Data and
 * builds the node info text. Size counts 16-bit units and starts at 4 for the two header words.
 */
using System;
using System.IO;
using UffTool;
using UffTool.UffSections;

namespace UffTool.Elements
{
    public class List32 : ElemHeader
    {
        public List32()
        {
            Type = UffSections.eElementType.List32;
            Size = 4;
        }

        public List32(ushort valueAmount, ushort parameterAmount, uint[] values, ushort[] parIdx) : this()
        {
            ValueAmount = valueAmount;
            ParameterAmount = parameterAmount;
            Values = values;
            ParIdx = parIdx;
            // Each value takes two units and each parameter one, plus a pad unit when the
            // parameter count is odd; e.g. 3 values and 3 parameters give 4+6+3+1 = 14 units, so
            // Data holds 7 words.
            Size += (ushort)(valueAmount * 2 + parameterAmount + parameterAmount % 2);
            Data = new uint[Size / 2];
            SerializeList32();
        }

        public ushort ValueAmount { get; set; }
        public ushort ParameterAmount { get; set; }
        public ushort[] ParIdx { get; set; }
        public uint[] Values { get; set; }

        /// <summary>
        /// Writes into the Data array already sized by the caller, so Values and ParIdx must still
        /// match the counts Size was computed from.
        /// </summary>
        private void SerializeList32()
        {
            ushort paIdx = 0;
            uint val = 0;

            // 1. Wert: 16 Bit Elementtyp + 16 Bit Size
            val = (uint)Type;
            val |= (uint)Size << 16;
            Data[paIdx++] = val;

            // 2. Wert: 16 Bit ValueAmount + 16 Bit ParameterAmount
            val = ValueAmount;
            val |= (uint)ParameterAmount << 16;
            Data[paIdx++] = val;

            // m * 32 Bit ValTbl
            foreach (uint value in Values)
                Data[paIdx++] = value;

            if (ParIdx.Length > 0)
            {
                ushort[] pararray = Make16BitTblEven(ParIdx);
                int i = 0;
                // Each pass packs two indices into one word, the first in the low 16 bits and the
                // second in the high 16 bits.
                for (int n = 0; n < pararray.Length / 2; n++)
                {
                    val = pararray[i++];
                    val |= (uint)pararray[i++] << 16;
                    Data[paIdx++] = val;
                }
            }

            CreateNodeInfo();
        }

        /// <summary>
        /// Lists each value in exponential notation, then each parameter as group and index; with
        /// both counts zero, _info is left unchanged.
        /// </summary>
        private void CreateNodeInfo()
        {
            bool hasValues = false;

            if (ValueAmount > 0)
            {
                hasValues = true;
                _info = "{";

                foreach (uint value in Values)
                    _info += Environment.NewLine + "  " + value.ToString("E");
            }

            if (ParameterAmount > 0)
            {
                if (hasValues)
                    _info += Environment.NewLine + "}";
                else
                    _info += "}";

                foreach (ushort pi in ParIdx)
                    _info += Environment.NewLine + " [" + GetGroup(pi) + "-" + GetParIndex(pi) + "]";
            }
        }

        public void SerializeSubClass()
        {
            SerializeList32();
        }

        private string _info;
        public override string NodeInfo
        {
            get
            {
                return _info;
            }
        }

        public override string NodeName
        {
            get
            {
                return "List32(" + ValueAmount + ","+ ParameterAmount + ")";
            }
        }

        public override void DeSerialize(System.IO.BinaryReader r)
        {
            // n * 32 Bit Elementtyp & ID : aus der Basis Klasse mit einlesen

            // n * 32 Bit ValTbl
            ValueAmount = r.ReadUInt16();
            // und 1 * 16 Bit ParameterAmount
            ParameterAmount = r.ReadUInt16();

            // Adds to the Size already set before this call, one unit short when ParameterAmount
            // is odd, so Data is rounded up to whole words.
            Size += (ushort)(ValueAmount * 2 + ParameterAmount);

            Data = new uint[(Size + 1) / 2];

            Values = new uint[ValueAmount];
            ParIdx = new ushort[ParameterAmount];

            for (int i = 0; i < ValueAmount; i++)
                Values[i] = r.ReadUInt32();
            // m * 16 Bit Parameterwerte
            for (int i = 0; i < ParameterAmount; i++)
                ParIdx[i] = r.ReadUInt16();

            // An odd parameter count is followed by a 16-bit pad in the stream, read and counted
            // here; e.g. 3 values and 3 parameters give Size 13, then 14.
            if (ParameterAmount % 2 == 1)
            {
                r.ReadUInt16();
                Size++;
            }

            SerializeList32();
        }
    }
}
