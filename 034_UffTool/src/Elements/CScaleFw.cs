using System;
using System.Linq;
using System.IO;
using UffTool.UffSections;
using UffTool.Parameters;

namespace UffTool.Elements
{
  /// <summary>
  /// This class represents Uff element CScaleFw.
  /// </summary>
  public partial class CScaleFw : ElemHeader
  {
    public CScaleFw(UffSections.eElementType type)
    {
      Type = type;
      Size = 6;
    }

    public CScaleFw(UInt16 targets, UInt16 srcParIdx, UInt16[] tgtParIdx, UffSections.eElementType type) : this(type)
    {
      Targets = targets;
      SrcParIdx = srcParIdx;
      TgtParIdx = tgtParIdx;
      Size += (ushort)(targets + targets % 2);
      Data = new uint[Size / 2];
      FillData();
    }

    #region Members
    // Contains information about the parameters of the element.
    protected string MyInfo;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets amount of target parameter indexes.
    /// </summary>
    public UInt16 Targets { get; set; }

    /// <summary>
    /// Gets or sets parent parameter index.
    /// </summary>
    public UInt16 SrcParIdx { get; set; }
    
    /// <summary>
    /// Gets or sets target parameter indexes.
    /// </summary>
    public UInt16[] TgtParIdx { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// Used for filling Data array with the variables of the element;
    /// </summary>
    protected void FillData()
    {
      int idx = 0;
      // Write the d-set UFF element parameter values.      
      uint val = (uint)Type;
      val |= (uint)Size << 16;
      Data[idx++] = val;
      val = 0;
      // The count sits in the high half above a zero low half, in the same order that DeSerialize
      // reads them.
      val |= (uint)Targets << 16;
      Data[idx++] = val;
      // The source index takes a whole word, and its high half stays zero to match the zero read
      // after it.
      val = SrcParIdx;
      Data[idx++] = val;
      // The targets are padded to an even count; five targets give six halves, which make three
      // words.
      ushort[] data = Make16BitTblEven(TgtParIdx);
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
    #endregion

    /// <summary>
    /// Builds the information text of the element.
    /// </summary>
    protected void SetInfo()
    {
      MyInfo = "SrcParIdx -->" + SrcParIdx;
      // When there are no targets, the info text holds only the source index.
      if (Targets > 0)
      {
        MyInfo += System.Environment.NewLine + "TgtParIdx";
        UInt16[] Idx = TgtParIdx;
        int idx = 0;
        while (idx < Idx.Length)
        {
          UInt16 x = Idx[idx];
          MyInfo += System.Environment.NewLine 
                  + "group -->" + ElemHeader.GetGroup(x) + "<-- parIndex -->" + ElemHeader.GetParIndex(x) + "<--";
          idx++;
        }
      }
    }

    /// <summary>
    /// Fills element's member variables with deserialized data.
    /// </summary>
    /// <param name="r">Data source.</param>
    /// <exception cref="IOException">Reading from the stream is prohibited.</exception>
    public override void DeSerialize(BinaryReader r)
    {
      // Read the d-set UFF element parameter values.      
      r.ReadUInt16(); // 0
      Targets = r.ReadUInt16();
      SrcParIdx = r.ReadUInt16();
      r.ReadUInt16(); // 0
      TgtParIdx = new UInt16[Targets];
      int idx = 0;
      while (idx < Targets)
      {
        TgtParIdx[idx] = r.ReadUInt16();
        idx++;
      }
      // An odd target count is followed by a padding zero in the file, so Size takes one extra
      // half-word.
      if ((Targets % 2) == 1)
      {
        r.ReadUInt16(); // 0
        Size++;
      }
      Size += Targets;
      // Data must be allocated before FillData, which writes into it by index and builds MyInfo.
      Data = new UInt32[Size / 2];
      FillData();      
    }
    
    /// <see cref="ElemHeader.NodeName" />
    public override string NodeName
    {
      get
      {
        return "CScaleFw -->" + Targets + "<--";
      }
    }

    /// <see cref="ElemHeader.NodeInfo" />
    public override string NodeInfo
    {
      get
      {      
        // Stays null until FillData has run.
        return MyInfo;
      }
    }
  }
}
