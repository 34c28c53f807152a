/*
 * Holds one virtual real element built from explicit values or a BinaryReader, kept as typed
 * properties, a packed Data array of 32-bit words and a NodeInfo description. The constructor and
 * DeSerialize both fill the properties, derive ParamIndex and Group from ParIdx, size Data from
 * Size and call ToData. Setting a property later refreshes neither Data nor NodeInfo.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;

namespace UffTool.Elements
{
	// Virtual point real eight byte (6/14)
	public class VirtualReal : ElemHeader
	{
		public VirtualReal()
		{
			Type = UffSections.eElementType.VirtualReal;
			Size = 20;
		}

		/// <summary>
		/// Chains to the parameterless constructor so that Type and Size are set before Data is
		/// sized as Size / 2, which gives ten words for Size 20.
		/// </summary>
		public VirtualReal(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, uint defaultVal, uint min, uint max, uint int2ExtMul32, uint int2ExtDiv32) : this()
		{
			IntVarMemCr = intVarMemCr;
			ParIdx = parIdx;
			_flagBits = flags;
			// The raw value stays in _flagBits for packing. On a little-endian machine, BitArray
			// index n is bit n of flags.
			Flags = new System.Collections.BitArray(System.BitConverter.GetBytes(flags));
			VarOffset = varOffset;
			DispTypeUnit = dispTypeUnit;
			Default = defaultVal;
			Min = min;
			Max = max;
			Int2ExtMul32 = int2ExtMul32;
			Int2ExtDiv32 = int2ExtDiv32;
			ParamIndex = GetParIndex(parIdx);
			Group = GetGroup(parIdx);
			Data = new uint[Size / 2];
			ToData();
		}

		/// <summary>
		/// The raw parameter word: ParamIndex and Group are derived from it, and it fills the high
		/// half of Data word 1.
		/// </summary>
		protected ushort ParIdx;

		protected uint _flagBits;// Raw flag bits
		private string _nodeinfo;
		private ushort _varmem;//Memory position
		private byte _parIndex;//Parameter index
		private byte _group;//Writing group
		private BitArray _flags;// Bit vector containing flags
		private uint _offSet;// Offset in DWords relative to the start of the GUI Auto Data
		private ushort _dispTypeUnit;//Type and unit for real value display
		private uint _default;// Default value
		private uint _min;// Minimum
		private uint _max;// Maximum
		private uint _factorCtime16;// Numerator
		private uint _constAdd16;// Denominator

		public ushort IntVarMemCr
		{
			get { return _varmem; }
			set { _varmem = value; }
		}
		public byte ParamIndex
		{
			get { return _parIndex; }
			set { _parIndex = value; }
		}
		public byte Group
		{
			get { return _group; }
			set { _group = value; }
		}
		public BitArray Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}
		public uint VarOffset
		{
			get { return _offSet; }
			set { _offSet = value; }
		}
		public ushort DispTypeUnit
		{
			get { return _dispTypeUnit; }
			set { _dispTypeUnit = value; }
		}
		public uint Default
		{
			get { return _default; }
			set { _default = value; }
		}
		public uint Min
		{
			get { return _min; }
			set { _min = value; }
		}
		public uint Max
		{
			get { return _max; }
			set { _max = value; }
		}
		public uint Int2ExtMul32
		{
			get { return _factorCtime16; }
			set { _factorCtime16 = value; }
		}
		public uint Int2ExtDiv32
		{
			get { return _constAdd16; }
			set { _constAdd16 = value; }
		}

		/// <summary>
		/// Needs Data to hold at least ten words. For example, IntVarMemCr 5 and ParIdx 0x0102 give
		/// word 1 = 0x01020005.
		/// </summary>
		private void ToData()
		{
			int di = 0;
			uint val;
			// Word 0 holds Type in the low half and Size in the high half, so Size 20 adds
			// 0x00140000.
			val = (uint)Type;
			val |= (uint)Size << 16;
			Data[di++] = val;
			val = IntVarMemCr;
			val |= (uint)ParIdx << 16;
			Data[di++] = val;
			Data[di++] = _flagBits;
			Data[di++] = VarOffset;
			// Only the low half of word 4 is filled, which matches the 16 bits that DeSerialize
			// skips.
			val = DispTypeUnit;
			Data[di++] = val;
			Data[di++] = Default;
			Data[di++] = Min;
			Data[di++] = Max;
			Data[di++] = Int2ExtMul32;
			Data[di] = Int2ExtDiv32;
			BuildNodeInfo();
		}

		private static byte GetParIndex(ushort parIdx)
		{
			return ElemHeader.GetParIndex(parIdx);
		}
		private static byte GetGroup(ushort parIdx)
		{
			return ElemHeader.GetGroup(parIdx);
		}

		public override string NodeName
		{
			get
			{
				return GetString(3002);
			}
		}
		public override string NodeInfo
		{
			get
			{
				return _nodeinfo;
			}
		}
		/// <summary>
		/// GetFirst9Fields advances i, and each of the next two words is read by pre-incrementing
		/// i.
		/// </summary>
		private void BuildNodeInfo()
		{
			int i = 0;
			string text = GetFirst9Fields(ref i, Data);
			text = string.Concat(text, Environment.NewLine);
			text = string.Concat(text, GetString(1602));
			text += Data[i += 1].ToString();
			text = string.Concat(text, Environment.NewLine);
			text = string.Concat(text, GetString(1976));
			text += Data[i += 1].ToString();
			_nodeinfo = text;
		}
		/// <summary>
		/// Reads 36 bytes in the order of Data words 1 to 9. Word 0 is rebuilt from Type and Size
		/// and is not read.
		/// </summary>
		public override void DeSerialize(BinaryReader r)
		{
			IntVarMemCr = r.ReadUInt16();
			ParIdx = r.ReadUInt16();
			_flagBits = r.ReadUInt32();
			Flags = new BitArray(BitConverter.GetBytes(_flagBits));
			VarOffset = r.ReadUInt32();
			DispTypeUnit = r.ReadUInt16();
			r.ReadUInt16();
			Default = r.ReadUInt32();
			Min = r.ReadUInt32();
			Max = r.ReadUInt32();
			Int2ExtMul32 = r.ReadUInt32();
			Int2ExtDiv32 = r.ReadUInt32();
			ParamIndex = GetParIndex(ParIdx);
			this.Group = GetGroup(ParIdx);
			// A subclass with a larger Size gets extra words that ToData leaves at zero.
			Data = new uint[base.Size / 2];
			ToData();
		}

		/// <summary>
		/// Looks up a display string by numeric id.
		/// </summary>
		private static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}
