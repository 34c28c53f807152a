/*
 * Models two element records, a packed boolean parameter and a 16-bit parameter with limits, each
 * kept both as typed properties and as a packed array of 32-bit words in Data. Either class is
 * filled from constructor arguments or from a BinaryReader in DeSerialize. Both paths then
 * allocate Data with Size / 2 entries and call PackData. PackData writes a header word of Type and
 * Size, then the fields in the order they were read, and finally builds the display text held in
 * MyInfo.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
    /// <summary>
    /// Record of six 32-bit words (Size 12) describing a boolean parameter and the bit mask it
    /// occupies.
    /// </summary>
    public class PackedBool : ElemHeader
    {
        public PackedBool()
        {
            Type = UffSections.eElementType.PackedBool;
            Size = 12;
        }

        /// <summary>
        /// Chains to the parameterless constructor first so Type and Size are set before Data is
        /// sized from Size and before PackData writes them into the header word.
        /// </summary>
        public PackedBool(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, ushort defaultVal, ushort activeBitMask) : this()
        {
            IntVarMemCr = intVarMemCr;
            ParIdx = parIdx;
            this.flags = flags;
            // BitArray takes bit i from byte i / 8, so on a little-endian machine flags 0x5 gives
            // Flags[0] and Flags[2] true and the other 30 bits false.
            Flags = new System.Collections.BitArray(System.BitConverter.GetBytes(flags));
            VarOffset = varOffset;
            DispTypeUnit = dispTypeUnit;
            Default = defaultVal;
            ActiveBitMask = activeBitMask;
            ParamIndex = GetParIndex(parIdx);
            Group = GetGroup(parIdx);
            // Size 12 gives six entries, matching the indices 0 to 5 that PackData writes.
            Data = new uint[Size / 2];
            PackData();
        }

        protected ushort ParIdx;
        protected uint flags;

        /// <summary>
        /// Stays null, and so does NodeInfo, until PackData has run, which the parameterless
        /// constructor alone never does.
        /// </summary>
        protected string MyInfo;

        public ushort IntVarMemCr { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte ParamIndex { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public byte Group { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public BitArray Flags { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public uint VarOffset { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public ushort DispTypeUnit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public ushort Default { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public ushort ActiveBitMask { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PackData()
        {
            int t = 0;
            // Header word has Type in the low half and Size in the high half, so Size 12 yields
            // Type | 0x000C0000.
            uint mask = (uint)Type;
            mask |= ((uint)Size) << 16;
            Data[t++] = mask;

            mask = IntVarMemCr;
            mask |= ((uint)ParIdx) << 16;
            Data[t++] = mask;
            Data[t++] = flags;
            Data[t++] = VarOffset;

            // The upper half stays zero, so the word that DeSerialize skips after DispTypeUnit is
            // always written back as zero.
            mask = DispTypeUnit;
            Data[t++] = mask;
            mask = Default;
            mask |= ((uint)ActiveBitMask) << 16;
            // No increment here because this is the last slot of the six-word array.
            Data[t] = mask;

            CreateMyInfo();
        }

        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UffToolMessages.Elem_Par16DBBool; }
        }

        public override string NodeInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return MyInfo; }
        }

        /// <summary>
        /// Reads 20 bytes in record order, with one discarded 16-bit word after DispTypeUnit, then
        /// rebuilds Data so the packed words and the properties agree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader r)
        {
            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();
            byte[] b = BitConverter.GetBytes(flags);
            Flags = new BitArray(b);
            VarOffset = r.ReadUInt32();
            DispTypeUnit = r.ReadUInt16();
            r.ReadUInt16();
            Default = r.ReadUInt16();
            ActiveBitMask = r.ReadUInt16();
            ParamIndex = GetParIndex(ParIdx);
            Group = GetGroup(ParIdx);
            Data = new uint[Size / 2];
            PackData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateMyInfo()
        {
            int t = 0;
            object[] info = new object[] {
                GetFirst4Fields(ref t, Data),                Environment.NewLine,
                UffToolMessages.Elem_DispTypeUnit,           DispTypeUnit,                   Environment.NewLine,
                UffToolMessages.Elem_Default,                Default,                        Environment.NewLine,
                UffToolMessages.Elem_ActiveBitMask,          ActiveBitMask
            };
            MyInfo = string.Concat(info);
        }
    }

    /// <summary>
    /// Record of seven 32-bit words (Size 14) holding a 16-bit parameter with default, minimum and
    /// maximum values.
    /// </summary>
    public class Par16Bit : GenInt
    {
        public Par16Bit()
        {
            Type = UffSections.eElementType.Par16Bit;
            Size = 14;
        }

        public Par16Bit(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, ushort defaultVal, ushort min, ushort max)
            : base(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max)
        {
            // Set again after the base constructor runs so that Data is sized and packed as a
            // Par16Bit record.
            Type = UffSections.eElementType.Par16Bit;
            Size = 14;
            // Size 14 gives seven entries, indices 0 to 6.
            Data = new uint[Size / 2];
            PackData();
        }

        /// <summary>
        /// Reads 24 bytes: the same layout as PackedBool up to Default, then Min, Max and a
        /// trailing 16-bit word that is discarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader r)
        {
            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();
            byte[] b = BitConverter.GetBytes(flags);
            Flags = new BitArray(b);
            VarOffset = r.ReadUInt32();
            DispTypeUnit = r.ReadUInt16();
            r.ReadUInt16();
            Default = r.ReadUInt16();
            Min = r.ReadUInt16();
            Max = r.ReadUInt16();
            r.ReadUInt16();
            ParamIndex = GetParIndex(ParIdx);
            Group = GetGroup(ParIdx);
            Data = new uint[Size / 2];
            PackData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PackData()
        {
            int t = 0;
            uint mask = (uint)Type;
            mask |= ((uint)Size) << 16;
            Data[t++] = mask;

            mask = IntVarMemCr;
            mask |= ((uint)ParIdx) << 16;
            Data[t++] = mask;
            Data[t++] = flags;
            Data[t++] = VarOffset;

            mask = DispTypeUnit;
            Data[t++] = mask;
            // The ushort casts keep only the low 16 bits of each value, so Default 5 with Min 2
            // packs as 0x00020005.
            Data[t++] = ((ushort)Default) | (((uint)(ushort)Min) << 16);
            // Max fills the last word with its upper half zero, so the trailing word skipped on
            // read comes back as zero.
            Data[t] = Max;

            MyInfo = GetMyFields();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetMyFields()
        {
            // Before PackData has allocated Data there is nothing to describe, so the text is
            // empty.
            if (Data == null)
                return "";

            // Starts after the header word at index 0.
            int t = 1;
            string res = GetFirst4Fields(ref t, Data);

            // The reads below expect t to point at the DispTypeUnit word, index 4 in PackData's
            // layout.
            ushort ush = (ushort)Data[t++];
            res = string.Concat(new object[] { res, Environment.NewLine, UffToolMessages.Elem_DispTypeUnit, ush });

            ush = (ushort)Data[t];
            res = string.Concat(new object[] { res, Environment.NewLine, UffToolMessages.Elem_Default, ush });

            // Min is the high half of the same word as Default; the increment then moves t to the
            // Max word.
            ush = (ushort)(Data[t++] >> 16);
            res = string.Concat(new object[] { res, Environment.NewLine, UffToolMessages.Elem_Min, ush });

            ush = (ushort)Data[t];
            res = string.Concat(new object[] { res, Environment.NewLine, UffToolMessages.Elem_Max, ush });

            return res;
        }

        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return UffToolMessages.Elem_Par16Bit; }
        }
    }
}
