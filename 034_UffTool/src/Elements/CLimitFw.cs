using System;
using System.Linq;
using UffTool.UffSections;

namespace UffTool.Elements
{
  /// <summary>
  /// This class represents Uff element CLimitFw.
  /// </summary>
  public class CLimitFw : CScaleFw
  {
    public CLimitFw()
      : base(UffSections.eElementType.CLimitFw)
    {
    }

    #region Constructors
    /// <summary>
    /// Constructs a CLimitFw element.
    /// </summary>
    /// <param name="targets">The amount of target parameters.</param>
    /// <param name="srcParIdx">Index of the parameter from whitch the scaling depends.</param>
    /// <param name="tgtParIdx">Indexes of the scale target parameters.</param>
    public CLimitFw(UInt16 targets, UInt16 srcParIdx, UInt16[] tgtParIdx)
      : base(targets, srcParIdx, tgtParIdx, UffSections.eElementType.CLimitFw)
    {
    }
    #endregion

    /// <see cref="ElemHeader.NodeName" />
    public override string NodeName
    {
      get
      {
        // Shares the CScaleFw layout and differs only by the element type passed to the base
        // constructor.
        return "CLimitFw -->" + Targets + "<--";
      }
    }
  }
}
