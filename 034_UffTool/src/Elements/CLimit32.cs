/*
 * Defines the CLimit32 element, a CLimitFloat variant that sets its own element type and then
 * refills its data.
 */
using UffTool.UffSections;
using UffTool.Parameters;

namespace UffTool.Elements
{
  /// <summary>
  /// This class represents Uff element CLimit32.
  /// </summary>
  public class CLimit32 : CLimitFloat        
  {
    public CLimit32()
    {
      Type = UffSections.eElementType.CLimit32;
    }

    /// <summary>
    /// Unlike CLimit16, the parameter count comes first here.
    /// </summary>
    public CLimit32(ushort parAmount, uint min, uint max, ushort[] parIdx)
      : base(parAmount, min, max, parIdx)
    {
      Type = UffSections.eElementType.CLimit32;
      // Runs after Type is set, so the refilled data reflects CLimit32 rather than the type left
      // by the base constructor.
      FillData();
    }

    /// <see cref="ElemHeader.NodeName" />
    public override string NodeName
    {
      get
      {
        return "CLimit32 -->" + ParAmount + "<--";
      }
    }
  }
}
