/*
 * Base element for a four-word record: a header word, then the memory and parameter indices, the
 * flag word and the variable offset. Construction or DeSerialize fills the fields, derives
 * ParamIndex and Group from ParIdx, then calls FillData to pack Data and cache the info text that
 * NodeInfo returns.
 */
using System;
using System.IO;
using System.Collections;


namespace UffTool.Elements
{
    public class Raw32 : ElemHeader
    {
        public Raw32()
        {
            Type = UffSections.eElementType.Raw32;
            Size = 8;
        }

        public Raw32(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset) : this()
        {
            IntVarMemCr = intVarMemCr;
            ParIdx = parIdx;
            this.flags = flags;
            Flags = new System.Collections.BitArray(System.BitConverter.GetBytes(flags));
            VarOffset = varOffset;
            ParamIndex = GetParIndex(parIdx);
            Group = GetGroup(parIdx);
            // Size 8 counts 16-bit units, so Data holds four 32-bit words.
            Data = new uint[Size / 2];
            FillData();
        }

        protected ushort ParIdx;
        protected uint flags;
        protected string MyInfo;

        public ushort IntVarMemCr { get; set; }
        public byte ParamIndex { get; set; }
        public byte Group { get; set; }

        public BitArray Flags { get; set; }
        public uint VarOffset { get; set; }

        protected void FillData()
        {
            int idx = 0;
            uint val1 = (uint)Type;
            // Type fills the low 16 bits and Size the high 16; Size 8 gives 0x00080000 | Type.
            val1 |= (uint)Size << 16;
            Data[idx++] = val1;
            val1 = IntVarMemCr;
            val1 |= (uint)ParIdx << 16;
            Data[idx++] = val1;
            Data[idx++] = flags;
            Data[idx] = VarOffset;
            idx = 0;
            MyInfo = GetFirst4Fields( ref idx, Data );
        }


        public override string NodeName
        {
            get 
            {
                return "单字配置";
            }
        }

        public override string NodeInfo
        {
            get 
            {
                return MyInfo;
            }
        }

        public override void DeSerialize(BinaryReader r)
        {
            byte[] bData;
            // Reads 12 body bytes in record order; Type and Size stay as set by the constructor.
            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();
            bData = BitConverter.GetBytes( flags );
            // Bit i of Flags matches bit i of the flag word when BitConverter is little-endian.
            Flags = new BitArray( bData );
            VarOffset = r.ReadUInt32();
            ParamIndex = GetParIndex( ParIdx );
            Group = GetGroup( ParIdx );
            Data = new uint[Size / 2];
            FillData();
        }
    }
}
