using System;
using System.Linq;
using System.IO;
using UffTool.UffSections;
using UffTool.Parameters;

namespace UffTool.Elements
{
  /// <summary>
  /// This class represents Uff element CLimit16.
  /// </summary>
  public class CLimit16 : CLimitFloat
  {
    public CLimit16()
    {
      Type = UffSections.eElementType.CLimit16;
      Size = 6;
    }

    public CLimit16(uint min, uint max, ushort parAmount, ushort[] parIdx) : this()
    {
      Min = min;
      Max = max;
      ParAmount = parAmount;
      ParIdx = parIdx;
      Size += (ushort)(parAmount + parAmount % 2);
      Data = new uint[Size / 2];
      FillData();
    }

    protected override void FillData()
    {
      int idx = 0;
      ushort min;
      ushort max;
      try
      {
        // The casts run unchecked, so under default compiler settings an out-of-range value wraps
        // instead of throwing; the catch only covers conversion failures from the Min and Max
        // types themselves.
        min = (ushort)Min;
        max = (ushort)Max;
      }
      catch (Exception e)
      {
        throw new Exception(UffDefs.Txt(1170), e);
      }
      // Write the d-set UFF element limit values.
      uint val = (uint)Type;
      val |= (uint)Size << 16;
      Data[idx++] = val;
      val = 0;
      // The second word keeps its low half zero and carries min in the high half, matching the
      // zero read before min in DeSerialize.
      val |= (uint)min << 16;
      Data[idx++] = val;
      val = max;
      val |= (uint)ParAmount << 16;
      Data[idx++] = val;
      // Indexes are padded to an even count, so every pair fills one 32-bit word with the first
      // index in the low half.
      ushort[] data = Make16BitTblEven(ParIdx);
      int dataIdx = 0;
      int pair = 0;
      while (pair < data.Length / 2)
      {
        uint parVal = data[dataIdx++];
        parVal |= (uint)data[dataIdx++] << 16;
        Data[idx++] = parVal;
        pair++;
      }
      SetInfo();
    }

    /// <summary>
    /// Fills element's member variables with deserialized data.
    /// </summary>
    /// <param name="r">Data source.</param>
    /// <exception cref="IOException">Reading from the stream is prohibited.</exception>
    public override void DeSerialize(BinaryReader r)
    {
      int idx;
      // Read the d-set UFF element parameter values.
      r.ReadUInt16(); // 0
      Min = r.ReadUInt16(); // min
      Max = r.ReadUInt16(); // max
      ParAmount = r.ReadUInt16();
      ParIdx = new UInt16[ParAmount];
      idx = 0;
      while (idx < ParAmount) 
      {
        ParIdx[idx] = r.ReadUInt16();
        idx++;
      }
      // An odd count is followed by one padding zero in the file, which takes one more 16-bit slot
      // in Size.
      if ((ParAmount % 2) == 1)
      {
        r.ReadUInt16(); // 0
        Size++;
      }
      Size += ParAmount;
      // Size counts 16-bit halves, so with three indexes Size grows by four and Data gains two
      // words.
      Data = new UInt32[Size/2];
      FillData();
    }

    /// <see cref="ElemHeader.NodeName" />
    public override string NodeName
    {
      get
      {
        return "CLimit16 -->" + ParAmount + "<--";
      }
    }
  }
}
