/*
 * Configuration element extending the Raw32 record with a 16-bit default value. Both construction
 * paths end in FillData, which packs the fields into five 32-bit words and rebuilds the node's
 * info text.
 */
using System;
using System.IO;
using System.Collections;


namespace UffTool.Elements
{
    public class Par16BitC : Raw32
    {
        public Par16BitC()
        {
            Type = UffSections.eElementType.Par16BitC;
            // Size counts 16-bit units including the header, so 10 yields five Data words; this
            // path leaves Data unallocated until DeSerialize.
            Size = 10;
        }

        public Par16BitC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort defaultVal)
            : base(intVarMemCr, parIdx, flags, varOffset)
        {
            Type = UffSections.eElementType.Par16BitC;
            Size = 10;
            Default = defaultVal;
            Data = new uint[Size / 2];
            // The base constructor already built a four-word array with Size 8; this rebuilds it
            // at the new size.
            FillData();
        }

        public ushort Default { get; set; }

        private void FillData()
        {
            int idx = 0;
            uint val1 = (uint)Type;
            val1 |= (uint)Size << 16;
            Data[idx++] = val1;
            val1 = IntVarMemCr;
            val1 |= (uint)ParIdx << 16;
            Data[idx++] = val1;
            Data[idx++] = flags;
            Data[idx++] = VarOffset;
            // The default occupies only the low half of the last word.
            Data[idx] = Default;
            BuildInfo();
        }

        public override void DeSerialize(BinaryReader r)
        {
            byte[] aPar;

            IntVarMemCr = r.ReadUInt16();
            ParIdx  = r.ReadUInt16();
            flags = r.ReadUInt32();
            aPar = BitConverter.GetBytes(flags);
            Flags = new BitArray(aPar);
            VarOffset = r.ReadUInt32();
            Default = r.ReadUInt16();
            // Skips two padding bytes so the 16-byte body is fully consumed.
            r.ReadUInt16();
            ParamIndex = GetParIndex(ParIdx);
            this.Group = GetGroup(ParIdx);
            Data = new uint[Size / 2];
            FillData();
        }

        private void BuildInfo()
        {
            int startOfValue = 1;
            MyInfo = GetFirst4Fields(ref startOfValue, Data) + Environment.NewLine + ";" + Default;
        }

        public override string NodeName
        {
            get
            {
                return "置数模式";
            }
        }
    }
}
