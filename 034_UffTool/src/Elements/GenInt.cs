/*
 * Keeps a GenInt element both as typed properties and as eight packed 32-bit words in Data. The
 * properties are filled either by the value constructor or by DeSerialize from a BinaryReader.
 * Each path then builds Flags from the raw flags word, derives ParamIndex and Group from ParIdx,
 * allocates Data and calls SerializeHelper, which packs the words and builds the NodeInfo text.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using UffTool.Sections;
using UffTool.Common;

namespace UffTool.Elements
{
	public class GenInt : ElemHeader
	{
		public GenInt()
		{
			Type = UffSections.eElementType.GenInt;
			// With Size 16, Data gets Size / 2 = 8 words, matching the eight words SerializeHelper
			// writes.
			Size = 16;
		}

		public GenInt(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, uint defaultVal, uint min, uint max) : this()
		{
			IntVarMemCr = intVarMemCr;
			ParIdx = parIdx;
			this.flags = flags;
			// On a little-endian machine, bit n of Flags is bit n of flags; the raw word is kept
			// too because SerializeHelper packs it unchanged.
			Flags = new System.Collections.BitArray(System.BitConverter.GetBytes(flags));
			VarOffset = varOffset;
			DispTypeUnit = dispTypeUnit;
			Default = defaultVal;
			Min = min;
			Max = max;
			ParamIndex = GetParIndex(parIdx);
			Group = GetGroup(parIdx);
			// Data must be allocated before SerializeHelper, which writes indexes 0 through 7.
			Data = new uint[Size / 2];
			SerializeHelper();
		}

		protected ushort ParIdx;
		protected uint flags;
		protected string MyInfo;

		public ushort IntVarMemCr { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public byte ParamIndex { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public byte Group { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public BitArray Flags { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public uint VarOffset { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public ushort DispTypeUnit { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public uint Default { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public uint Min { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
		public uint Max { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// DisplayFormat is the high byte of DispTypeUnit and Unit the low byte, so 0x0305 gives 3
		/// and 5.
		/// </summary>
		public int DisplayFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.DispTypeUnit >> 8; }
		}

		public int Unit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.DispTypeUnit & 0x00FF; }
		}

		public eInternalType InternalType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Sums the low four flag bits into a value from 0 to 15, the same as flags & 0xF;
				// bits 0 and 2 set give 1 + 4 = 5.
				int internalType = 0;

				if (Flags[0])
					internalType++;

				if (Flags[1])
					internalType += 2;

				if (Flags[2])
					internalType += 4;

				if (Flags[3])
					internalType += 8;

				return (eInternalType)internalType;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SerializeHelper()
		{
			int i = 0;

			// Type goes in the low half and Size in the high half, so Size 16 adds 0x00100000.
			Data[i++] = (uint)this.Type | ((uint)this.Size << 16);
			Data[i++] = (uint)this.IntVarMemCr | ((uint)this.ParIdx << 16);
			Data[i++] = flags;
			Data[i++] = this.VarOffset;
			Data[i++] = this.DispTypeUnit;
			Data[i++] = this.Default;
			Data[i++] = this.Min;
			Data[i] = this.Max;

			// i is reset so the text is built starting from Data[0]; the result is what NodeInfo
			// returns.
			i = 0;
			MyInfo = GetFirst9Fields(ref i, Data);
		}

		public override string NodeName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Texts.GenIntTxt; }
		}
		public override string NodeInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.MyInfo; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DeSerialize(BinaryReader r)
		{
			byte[] tmpBytes;

			// Reading starts at IntVarMemCr and takes 28 bytes; Type and Size are not read here.
			this.IntVarMemCr = r.ReadUInt16();
			this.ParIdx = r.ReadUInt16();
			flags = r.ReadUInt32();
			tmpBytes = BitConverter.GetBytes(flags);
			this.Flags = new BitArray(tmpBytes);
			this.VarOffset = r.ReadUInt32();
			this.DispTypeUnit = r.ReadUInt16();
			// The 16 bits after DispTypeUnit are read and discarded so that Default, Min and Max
			// are read from the right offsets.
			r.ReadUInt16();
			this.Default = r.ReadUInt32();
			this.Min = r.ReadUInt32();
			this.Max = r.ReadUInt32();

			ParamIndex = GetParIndex(this.ParIdx);
			this.Group = GetGroup(this.ParIdx);

			// Data and NodeInfo are rebuilt from the values just read, replacing anything left
			// from construction.
			this.Data = new uint[(int)this.Size / 2];
			SerializeHelper();
		}
	}
}
