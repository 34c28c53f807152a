/*
 * Holds a min/max pair and a list of 16-bit parameter indexes, taken from constructor arguments or
 * read from a BinaryReader, and packs them into the uint Data array through FillData. Size counts
 * 16-bit halfwords: eight for the fixed header, then one per index, rounded up to an even count.
 * FillData also rebuilds the text that NodeInfo returns.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
	public class CLimitFloat : ElemHeader
	{
		public CLimitFloat()
		{
			Type = UffSections.eElementType.CLimitFloat;
			Size = 8;
		}

		public CLimitFloat(ushort parAmount, uint min, uint max, ushort[] parIdx) : this()
		{
			Min = min;
			Max = max;
			ParAmount = parAmount;
			ParIdx = parIdx;
			// Rounds the index count up to even, so three indexes give Size 8 + 4 = 12 and a Data
			// array of six words.
			Size += (ushort)(parAmount + parAmount % 2);
			Data = new uint[Size / 2];
			FillData();
		}

		protected string MyInfo;

		public ushort ParAmount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public uint Min
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public uint Max
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public ushort[] ParIdx
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void FillData()
		{
			int index = 0;
			uint word = (uint)Type;
			word |= (uint)Size << 16;
			Data[index++] = word;
			word = 0u;
			// The second word keeps its low half zero and carries the count in its high half.
			word |= (uint)ParAmount << 16;
			Data[index++] = word;
			Data[index++] = Min;
			Data[index++] = Max;
			// Indexes are packed two per word with the first in the low half, and the loop writes
			// Length / 2 words after the four header words.
			ushort[] paddedIndexes = Make16BitTblEven(ParIdx);
			int tableIndex = 0;
			for (int i = 0; i < paddedIndexes.Length / 2; i++)
			{
				uint pair = paddedIndexes[tableIndex++];
				pair |= (uint)paddedIndexes[tableIndex++] << 16;
				Data[index++] = pair;
			}
			SetInfo();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DeSerialize(BinaryReader r)
		{
			// Skips the zero low half of the second word that FillData writes.
			r.ReadUInt16();
			ParAmount = r.ReadUInt16();
			Min = r.ReadUInt32();
			Max = r.ReadUInt32();
			ParIdx = new ushort[ParAmount];
			for (int i = 0; i < ParAmount; i++)
			{
				ParIdx[i] = r.ReadUInt16();
			}
			// An odd count leaves one pad halfword, which is read and counted here so that Size
			// matches the constructor's formula.
			if (ParAmount % 2 == 1)
			{
				r.ReadUInt16();
				Size++;
			}
			Size += ParAmount;
			Data = new uint[Size / 2];
			FillData();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetInfo()
		{
			MyInfo = string.Concat(StringTable.Get(402), Min, Environment.NewLine, StringTable.Get(416), Max);
			if (ParAmount <= 0)
			{
				return;
			}
			MyInfo = MyInfo + Environment.NewLine + StringTable.Get(1068);
			ushort[] array = ParIdx;
			for (int i = 0; i < array.Length; i++)
			{
				ushort num = array[i];
				MyInfo = string.Concat(MyInfo, Environment.NewLine, StringTable.Get(1096), GetGroup(num), StringTable.Get(1102), GetParIndex(num), StringTable.Get(1108));
			}
		}

		public override string NodeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return StringTable.Get(1114) + ParAmount + StringTable.Get(1162);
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
	}
}
