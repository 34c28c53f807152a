/*
 * Models one scale element that holds a display type/unit, a 32-bit and a 16-bit
 * multiplier/divisor pair, and a list of 16-bit parameter indexes, packed into 32-bit Data words.
 * It is built either from constructor arguments or from a BinaryReader. Both paths set Size,
 * allocate Size / 2 words and then call FillData, which packs the words and rebuilds the info text
 * shown through NodeInfo.
 */
using System;
using System.IO;


namespace UffTool.Elements
{
  public class CScaleVirtRealBoth : CScaleGenInt
  {
    public CScaleVirtRealBoth()
    {
      Type = UffSections.eElementType.CScaleVirtRealBoth;
      // Size counts 16-bit units, and 14 covers the seven fixed words: header, display word, four
      // scale values and the count word.
      Size = 14;
    }

    public CScaleVirtRealBoth(ushort dispTypeUnit, uint int2ExtMul32, uint int2ExtDiv32, uint int2ExtMul16, uint int2ExtDiv16, ushort parAmount, ushort[] parIdx) : this()
    {
      DispTypeUnit = dispTypeUnit;
      Int2ExtMul32 = int2ExtMul32;
      Int2ExtDiv32 = int2ExtDiv32;
      Int2ExtMul16 = int2ExtMul16;
      Int2ExtDiv16 = int2ExtDiv16;
      ParAmount = parAmount;
      ParIdx = parIdx;
      // Indexes are padded to an even count, e.g. 3 gives 14 + 4 = 18 units, so Data gets 9 words.
      Size += (ushort)(parAmount + parAmount % 2);
      Data = new uint[Size / 2];
      FillData();
    }


    string low;
    uint   scaleIntExtMul32;
    uint   scaleIntExtDiv32;
    uint   scaleIntExtMul16;
    uint   scaleIntExtDiv16;


    public uint Int2ExtMul32
    {
      get { return scaleIntExtMul32; }
      set { scaleIntExtMul32 = value; }
    }

    public uint Int2ExtDiv32
    {
      get { return scaleIntExtDiv32; }
      set { scaleIntExtDiv32 = value; }
    }

    public uint Int2ExtMul16
    {
      get { return scaleIntExtMul16; }
      set { scaleIntExtMul16 = value; }
    }

    public uint Int2ExtDiv16
    {
      get { return scaleIntExtDiv16; }
      set { scaleIntExtDiv16 = value; }
    }

    protected override void FillData()
    {
      int i = 0;
      uint temp = (uint)Type;
      // Element type goes in the low 16 bits and Size in the high 16 bits.
      temp |= (uint)Size << 16;
      Data[i++] = temp;

      temp = 0;
      // DispTypeUnit sits in the upper half and the lower half stays zero.
      temp |= ((uint)DispTypeUnit << 16);
      Data[i++] = temp;

      Data[i++] = Int2ExtMul32;
      Data[i++] = Int2ExtDiv32;
      Data[i++] = Int2ExtMul16;
      Data[i++] = Int2ExtDiv16;

      temp = ParAmount;
      Data[i++] = temp;

      ushort[] idx = Make16BitTblEven(ParIdx);

      // Each pass packs two consecutive entries, the first into the low 16 bits.
      for (int j = 0, k = 0; j < (idx.Length / 2); j++)
      {
        uint value = idx[k++];
        value |= ((uint)idx[k++] << 16);
        Data[i++] = value;
      }

      InitHitsInCategories();
    }

    public override void DeSerialize(BinaryReader r)
    {
      // Read little-endian, this is the zero lower half of the display word written by FillData.
      r.ReadUInt16();
      DispTypeUnit = r.ReadUInt16();
      Int2ExtMul32 = r.ReadUInt32();
      Int2ExtDiv32 = r.ReadUInt32();
      Int2ExtMul16 = r.ReadUInt32();
      Int2ExtDiv16 = r.ReadUInt32();
      ParAmount = r.ReadUInt16();
      // Discards the upper half of the count word.
      r.ReadUInt16();

      ParIdx = new UInt16[ParAmount];
      for (int i = 0; i < ParAmount; i++)
      {
        ParIdx[i] = r.ReadUInt16();
      }

      // An odd count has one pad entry, which is skipped and counted in Size so the word count
      // rounds up.
      if ((ParAmount % 2) == 1)
      {
        r.ReadUInt16();
        Size++;
      }

      Size += ParAmount;
      Data = new UInt32[Size / 2];
      FillData();
    }

    private void InitHitsInCategories()
    {
      low = GetString(370) + DispTypeUnit
          + Environment.NewLine + GetString(1602) + Int2ExtMul32
          + Environment.NewLine + GetString(1976) + Int2ExtDiv32
          + Environment.NewLine + GetString(1666) + Int2ExtMul16
          + Environment.NewLine + GetString(2008) + Int2ExtDiv16;

      // With no parameters the text ends after the scale values.
      if (ParAmount <= 0)
        return;

      low = low + Environment.NewLine + GetString(1068);

      ushort[] t = ParIdx;
      for (int i = 0; i < t.Length; i++)
      {
        ushort idx = t[i];
        // Each index is split by ElemHeader into a group and a parameter index for display.
        low = low + Environment.NewLine + GetString(1096) + ElemHeader.GetGroup(idx)
            + GetString(1102) + ElemHeader.GetParIndex(idx) + GetString(1108);
      }
    }


    public override string NodeName => "Scale (real/imag): " + ParAmount.ToString() + GetString(1162);
    public override string NodeInfo => low;

    private static string GetString(int id)
    {
      return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
    }

  }
}
