/*
 * Adds Int2ExtMul16 and Int2ExtDiv16 as Data words 10 and 11, so Data has twelve words. The
 * constructor and DeSerialize let VirtualReal fill the shared fields first, then set this pair and
 * call ToData16, which repacks every word and rebuilds this class's description.
 */
using System;
using System.IO;

namespace UffTool.Elements
{
	// Virtual point real eight byte 16 bit (7/14)
	public class VirtualReal16 : VirtualReal
	{
		public VirtualReal16()
		{
			Type = UffSections.eElementType.VirtualReal16;
			Size = 24;
		}

		public VirtualReal16(ushort intVarMemCr, ushort parIdx, uint flags, uint varOffset, ushort dispTypeUnit, uint defaultVal, uint min, uint max, uint int2ExtMul32, uint int2ExtDiv32,
			uint int2ExtMul16, uint int2ExtDiv16)
			: base(intVarMemCr, parIdx, flags, varOffset, dispTypeUnit, defaultVal, min, max, int2ExtMul32, int2ExtDiv32)
		{
			// The base constructor chains to VirtualReal(), which leaves size 20 and ten words, so
			// Type, Size and Data are reset here.
			Type = UffSections.eElementType.VirtualReal16;
			Size = 24;
			Int2ExtMul16 = int2ExtMul16;
			Int2ExtDiv16 = int2ExtDiv16;
			Data = new uint[Size / 2];
			ToData16();
		}

		private uint _factorCtime;// Numerator
		private uint _constAdd;// Denominator

		public uint Int2ExtMul16
		{
			get { return _factorCtime; }
			set { _factorCtime = value; }
		}
		public uint Int2ExtDiv16
		{
			get { return _constAdd; }
			set { _constAdd = value; }
		}

		/// <summary>
		/// Repeats the base packing, with word 0 now carrying size 24.
		/// </summary>
		private void ToData16()
		{
			int di = 0;
			uint val;
			val = (uint)Type;
			val |= (uint)Size << 16;
			Data[di++] = val;
			val = IntVarMemCr;
			val |= (uint)ParIdx << 16;
			Data[di++] = val;
			Data[di++] = _flagBits;
			Data[di++] = VarOffset;
			val = DispTypeUnit;
			Data[di++] = val;
			Data[di++] = Default;
			Data[di++] = Min;
			Data[di++] = Max;
			Data[di++] = Int2ExtMul32;
			Data[di++] = Int2ExtDiv32;
			Data[di++] = Int2ExtMul16;
			Data[di] = Int2ExtDiv16;
			BuildNodeInfo();
		}
		/// <summary>
		/// The base call reads 36 bytes into a twelve-word array, and the next 8 bytes fill the
		/// extra pair.
		/// </summary>
		public override void DeSerialize(BinaryReader r)
		{
			base.DeSerialize(r);
			Int2ExtMul16 = r.ReadUInt32();
			Int2ExtDiv16 = r.ReadUInt32();
			ToData16();
		}

		public override string NodeName
		{
			get
			{
				return GetString(3030);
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
		/// Separate from the base class's private field, which base ToData still fills.
		/// </summary>
		private string _nodeinfo;
		/// <summary>
		/// Takes the last four values from the properties, not from Data indices.
		/// </summary>
		private void BuildNodeInfo()
		{
			int i = 0;
			string text = GetFirst9Fields(ref i, Data);
			text = string.Concat(text, Environment.NewLine);
			text = string.Concat(text, GetString(1602));
			text += Int2ExtMul32.ToString();
			text = string.Concat(text, Environment.NewLine);
			text = string.Concat(text, GetString(1976));
			text += Int2ExtDiv32.ToString();
			text = string.Concat(text, Environment.NewLine);
			text = string.Concat(text, GetString(1666));
			text += Int2ExtMul16.ToString();
			text = string.Concat(text, Environment.NewLine);
			text = string.Concat(text, GetString(2008));
			text += Int2ExtDiv16.ToString();
			_nodeinfo = text;
		}

		private static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}
