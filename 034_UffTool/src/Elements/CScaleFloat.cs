/*
 * Holds a type 58 scale element, made of a display type/unit value, four 32-bit multipliers and a
 * table of parameter indices, packed into an array of 32-bit words. Both the value constructor and
 * DeSerialize first fix Size, then allocate Data as Size/2 words, then call FillData. FillData
 * packs the fields in layout order and calls BuildInfo to cache the display text. Size counts
 * 16-bit halves: 14 for the fixed part plus the index count rounded up to even, so the index table
 * fills whole words.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
	/// <summary>
	///  Type 58 - Scale function in floating point
	/// </summary>
    public class CScaleFloat : ElemHeader
    {
        public CScaleFloat()
        {
            Type = UffSections.eElementType.CScaleFloat;
            // The fixed part is 14 halves, which is seven words: header, display word, four
            // multipliers and the count word.
            Size = 14;
        }

        public CScaleFloat(ushort dispTypeUnit, uint int2ExtMul32, uint ext2IntMul32, uint int2ExtMul16, uint ext2IntMul16, ushort parAmount, ushort[] parIdx) : this()
        {
            DispTypeUnit = dispTypeUnit;
            Int2ExtMul32 = int2ExtMul32;
            Ext2IntMul32 = ext2IntMul32;
            Int2ExtMul16 = int2ExtMul16;
            Ext2IntMul16 = ext2IntMul16;
            ParAmount = parAmount;
            ParIdx = parIdx;
            // An odd count is padded by one half. For example, 3 indices give 14 + 3 + 1 = 18
            // halves, so Data gets 9 words.
            Size += (ushort)(parAmount + parAmount % 2);
            // Data must be sized before FillData writes into it.
            Data = new uint[Size / 2];
            FillData();
        }

        /// <summary>
        /// Display text cached by BuildInfo. It stays null until FillData has run.
        /// </summary>
        private string sInfo;

        private ushort sDispTypeUnit;
        private uint mInt2ExtMul32;
        private uint mExt2IntMul32;
        private uint mInt2ExtMul16;
        private uint mExt2IntMul16;
        private ushort mParAmount;
        private ushort[] mParIdx;
        /// <summary>
        /// D - record number 1
        /// </summary>
        public ushort DispTypeUnit { get { return sDispTypeUnit; } set { sDispTypeUnit = value; } }
        /// <summary>
        /// M - record number 1
        /// </summary>
        public UInt32 Int2ExtMul32 { get { return mInt2ExtMul32; } set { mInt2ExtMul32 = value; } }
        /// <summary>
        /// M - record number 2
        /// </summary>
        public UInt32 Ext2IntMul32 { get { return mExt2IntMul32; } set { mExt2IntMul32 = value; } }
        /// <summary>
        /// M - record number 3
        /// </summary>
        public UInt32 Int2ExtMul16 { get { return mInt2ExtMul16; } set { mInt2ExtMul16 = value; } }
        /// <summary>
        /// M - record number 4
        /// </summary>
        public UInt32 Ext2IntMul16 { get { return mExt2IntMul16; } set { mExt2IntMul16 = value; } }
        /// <summary>
        /// N - record number 2
        /// </summary>
        public ushort ParAmount { get { return mParAmount; } set { mParAmount = value; } }
        /// <summary>
        /// N parameters N - record number 3
        /// </summary>
        public ushort[] ParIdx { get { return mParIdx; } set { mParIdx = value; } }
        /// <summary>
        /// Complete data field
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillData()
        {
            int pos = 0;
            uint d = 0;
            ushort[] temp = null;
            int posTemp = 0;
            uint w = 0;

            // Word 0 holds the element type in the low 16 bits and Size in the high 16 bits.
            d = (uint)Type;
            d |= (uint)Size << 16;
            Data[pos++] = d;

            // In word 1 the low half stays zero and DispTypeUnit goes in the high half, which
            // matches the half that DeSerialize skips before reading it.
            d = 0u;
            d |= (uint)DispTypeUnit << 16;
            Data[pos++] = d;

            Data[pos++] = Int2ExtMul32;
            Data[pos++] = Ext2IntMul32;
            Data[pos++] = Int2ExtMul16;
            Data[pos++] = Ext2IntMul16;

            // Word 6 holds the count in its low half, and its high half is zero.
            d = (uint)ParAmount;
            Data[pos++] = d;

            // Each loop pass packs two consecutive entries of the returned table into one word,
            // the first in the low half, starting at word 7.
            temp = Make16BitTblEven(ParIdx);
            posTemp = 0;
            for (int i = 0; i < temp.Length / 2; i++)
            {
                w = temp[posTemp++];
                w |= (uint)temp[posTemp++] << 16;
                Data[pos++] = w;
            }

            // Rebuilding the text here keeps NodeInfo in step with the packed data.
            BuildInfo();
        }

        /// <summary>
        /// Read the element from the stream
        /// </summary>
        /// <param name="r"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader r)
        {
            // BinaryReader reads little-endian, so this discarded half is the zero low half of the
            // display word. The type/size word is not read in this method.
            r.ReadUInt16();
            DispTypeUnit = r.ReadUInt16();
            Int2ExtMul32 = r.ReadUInt32();
            Ext2IntMul32 = r.ReadUInt32();
            Int2ExtMul16 = r.ReadUInt32();
            Ext2IntMul16 = r.ReadUInt32();
            ParAmount = r.ReadUInt16();
            // Skips the high half of the count word.
            r.ReadUInt16();

            ParIdx = new ushort[(int)ParAmount];
            for (int i = 0; i < ParAmount; i++)
            {
                ParIdx[i] = r.ReadUInt16();
            }

            // An odd count is followed by one padding half, which is skipped and added to Size so
            // the layout matches FillData.
            if (ParAmount % 2 == 1)
            {
                r.ReadUInt16();
                Size++;
            }
            // This relies on Size still holding the 14 set by the default constructor. For
            // example, ParAmount 5 gives 14 + 1 + 5 = 20 halves, so Data gets 10 words.
            Size += ParAmount;

            Data = new uint[Size / 2];
            FillData();
        }
        /// <summary>
        /// Text dump
        /// </summary>
        public override string NodeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return "Type 58 - npar:" + ParAmount + " units"; }
		}
		/// <summary>
		/// Text dump
		/// </summary>
		public override string NodeInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return sInfo; }
		}

		//---------------------------------------------------------------------
		/// <summary>
		/// Build string for display
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildInfo()
		{
			string s;
			ushort[] parIdx;
			s = "" + Environment.NewLine;
			s += "D - Display type and unit    " + DispTypeUnit + Environment.NewLine;
			s += "M - Internal->external - Mu  " + Int2ExtMul32 + Environment.NewLine;
			s += "  External->internal - Mu    " + Ext2IntMul32 + Environment.NewLine;
			s += "  Internal->external - Mu    " + Int2ExtMul16 + Environment.NewLine;
			s += "  External->internal - Mu    " + Ext2IntMul16;
			sInfo = s;
			// With no indices the text ends after the multipliers and has no table heading.
			if (ParAmount <= 0)
				return;
			sInfo = sInfo + Environment.NewLine + "N - Parameter index table";
			parIdx = ParIdx;
			// The loop runs over the array length rather than ParAmount. The ElemHeader helpers
			// split each entry into a group row and a relative parameter index.
			for (int i = 0; i < parIdx.Length; i++)
			{
				ushort idx = parIdx[i];
				sInfo = sInfo + Environment.NewLine + "N - Belong to group row       " + ElemHeader.GetGroup(idx) + Environment.NewLine + "N - Relative parameter index  " + ElemHeader.GetParIndex(idx);
			}
		}
	}
}
