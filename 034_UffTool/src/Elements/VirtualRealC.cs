/*
 * Holds a fixed record of ten halfwords, which is five uint words, made of a 16-bit field, a
 * parameter index, a flag word, an offset and a default. The constructor and DeSerialize both set
 * these fields, derive ParamIndex, Group and the Flags bit view from them, and then call FillData.
 * FillData encodes Data and caches the NodeInfo text.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
	public class VirtualRealC : ElemHeader
	{
		public VirtualRealC()
		{
			Type = UffSections.eElementType.VirtualRealC;
			Size = 10;
		}

		public VirtualRealC(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, uint defaultVal) : this()
		{
			IntVarMemCr = intVarMemCr;
			ParIdx = parIdx;
			this.flags = flags;
			// On a little-endian machine, Flags[i] mirrors bit i of the raw flags word.
			Flags = new System.Collections.BitArray(System.BitConverter.GetBytes(flags));
			VarOffset = varOffset;
			Default = defaultVal;
			ParamIndex = GetParIndex(parIdx);
			Group = GetGroup(parIdx);
			// Data must exist before FillData writes into it, and Size 10 gives five words.
			Data = new uint[Size / 2];
			FillData();
		}

		protected ushort ParIdx;

		protected uint flags;

		protected string MyInfo;

		public ushort IntVarMemCr
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public byte ParamIndex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public byte Group
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public BitArray Flags
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public uint VarOffset
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public uint Default
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void FillData()
		{
			// Word layout is type and Size, then IntVarMemCr in the low half with ParIdx in the
			// high half, then flags, VarOffset and Default.
			int index = 0;
			uint word = (uint)Type;
			word |= (uint)Size << 16;
			Data[index++] = word;
			word = IntVarMemCr;
			word |= (uint)ParIdx << 16;
			Data[index++] = word;
			Data[index++] = flags;
			Data[index++] = VarOffset;
			// There is no post-increment here, so index is still 4 when it is handed to
			// GetFirst5Fields.
			Data[index] = Default;
			// NodeInfo returns this cached string until FillData runs again.
			MyInfo = GetFirst5Fields(ref index, Data);
		}

		public override string NodeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return StringTable.Get(900);
			}
		}

		public override string NodeInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MyInfo;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DeSerialize(BinaryReader r)
		{
			// Reads sixteen bytes that match words one to four of FillData's layout, in the same
			// order.
			IntVarMemCr = r.ReadUInt16();
			ParIdx = r.ReadUInt16();
			flags = r.ReadUInt32();
			byte[] b = BitConverter.GetBytes(flags);
			Flags = new BitArray(b);
			VarOffset = r.ReadUInt32();
			Default = r.ReadUInt32();
			ParamIndex = GetParIndex(ParIdx);
			Group = GetGroup(ParIdx);
			Data = new uint[Size / 2];
			FillData();
		}
	}
}
