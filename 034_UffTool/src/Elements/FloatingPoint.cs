/*
 * Models an element of type FloatingPoint: the GenInt fields plus four extra 32-bit values
 * (Int2ExtMul32, Ext2IntMul32, Int2ExtMul16, Ext2IntMul16). Each value is kept both as a property
 * and as a word in the uint array Data. The full constructor and DeSerialize both set every
 * property first, then allocate Data and call FillData. FillData packs the words and rebuilds the
 * MyInfo text through GetMyFields.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
    public class FloatingPoint : GenInt
    {
        public FloatingPoint()
        {
            Type = UffSections.eElementType.FloatingPoint;
            // Size/2 is the word count of Data, and 24 gives the 12 words FillData writes. This
            // constructor leaves Data unallocated and does not call FillData.
            Size = 24;
        }

        public FloatingPoint(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, uint defaultVal, uint min, uint max,
            uint int2ExtMul32, uint ext2IntMul32, uint int2ExtMul16, uint ext2IntMul16)
            : base(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max)
        {
            Type = UffSections.eElementType.FloatingPoint;
            Size = 24;
            Int2ExtMul32 = int2ExtMul32;
            Ext2IntMul32 = ext2IntMul32;
            Int2ExtMul16 = int2ExtMul16;
            Ext2IntMul16 = ext2IntMul16;
            // Data must exist before FillData writes indices 0 to 11. A Size below 24 would make
            // it throw IndexOutOfRangeException.
            Data = new uint[Size / 2];
            FillData();
        }

        private uint int2ExtMul32;
        private uint ext2IntMul32;
        private uint int2ExtMul16;
        private uint ext2IntMul16;
        public uint Int2ExtMul32
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return int2ExtMul32;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                int2ExtMul32 = value;
            }
        }
        public uint Ext2IntMul32
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ext2IntMul32;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ext2IntMul32 = value;
            }
        }
        public uint Int2ExtMul16
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return int2ExtMul16;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                int2ExtMul16 = value;
            }
        }
        public uint Ext2IntMul16
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ext2IntMul16;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ext2IntMul16 = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillData()
        {
            int index = 0;
            // Word 0 holds Type in the low 16 bits and Size in the high 16. For example, Size 24
            // contributes 0x00180000.
            uint word = (uint)Type;
            word |= (uint)Size << 16;
            Data[index++] = word;
            // Both halves come from ushort values, so IntVarMemCr (low) and ParIdx (high) cannot
            // overlap.
            word = IntVarMemCr;
            word |= (uint)ParIdx << 16;
            Data[index++] = word;
            // The raw flags field is stored here, not the Flags BitArray.
            Data[index++] = flags;
            Data[index++] = VarOffset;
            // DispTypeUnit fills only the low 16 bits of word 4, and its high half stays zero.
            word = DispTypeUnit;
            Data[index++] = word;
            Data[index++] = Default;
            Data[index++] = Min;
            Data[index++] = Max;
            Data[index++] = Int2ExtMul32;
            Data[index++] = Ext2IntMul32;
            Data[index++] = Int2ExtMul16;
            Data[index] = Ext2IntMul16;
            // MyInfo is rebuilt from the freshly packed values, so it matches Data.
            MyInfo = GetMyFields();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader r)
        {
            // Reading starts at IntVarMemCr, not at the type/size word that FillData puts first,
            // and the method consumes 44 bytes in all.
            IntVarMemCr = r.ReadUInt16();
            ParIdx = r.ReadUInt16();
            flags = r.ReadUInt32();
            // The 32-bit flags value is also exposed as a BitArray. BitConverter follows host byte
            // order, so on little-endian hosts Flags[0] is the lowest bit of flags.
            byte[] array = BitConverter.GetBytes(flags);
            Flags = new BitArray(array);
            VarOffset = r.ReadUInt32();
            DispTypeUnit = r.ReadUInt16();
            // Discards the 16 bits that follow DispTypeUnit, so Default starts 16 bytes into what
            // is read.
            r.ReadUInt16();
            Default = r.ReadUInt32();
            Min = r.ReadUInt32();
            Max = r.ReadUInt32();
            Int2ExtMul32 = r.ReadUInt32();
            Ext2IntMul32 = r.ReadUInt32();
            Int2ExtMul16 = r.ReadUInt32();
            Ext2IntMul16 = r.ReadUInt32();
            // ParamIndex and Group are both derived from the same ParIdx by ElemHeader helpers.
            ParamIndex = ElemHeader.GetParIndex(ParIdx);
            this.Group = ElemHeader.GetGroup(ParIdx);
            // Data is reallocated and refilled only after every property is read, because FillData
            // packs from those properties.
            Data = new uint[Size / 2];
            FillData();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetMyFields()
        {
            // Guards the case where Data has not been allocated; the text is then empty.
            if (Data == null)
            {
                return "";
            }
            // ptr starts at 1 to skip the type/size word, and GetFirst9Fields receives it by ref.
            int ptr = 1;
            // One leading block plus three slots (newline, label, value) for each of the four
            // extra values gives 13 entries.
            object[] array = new object[13];
            array[0] = GetFirst9Fields(ref ptr, Data);
            array[1] = Environment.NewLine;
            array[2] = LoadString(1602);
            array[3] = Int2ExtMul32;
            array[4] = Environment.NewLine;
            array[5] = LoadString(1634);
            array[6] = Ext2IntMul32;
            array[7] = Environment.NewLine;
            array[8] = LoadString(1666);
            array[9] = Int2ExtMul16;
            array[10] = Environment.NewLine;
            array[11] = LoadString(1698);
            array[12] = Ext2IntMul16;
            return string.Concat(array);
        }
        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (string)LoadString(2124);
            }
        }
        /// <summary>
        /// Returns whatever ol99ukmDA yields for the id; callers cast it to string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object LoadString(int id)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
