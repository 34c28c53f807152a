using UffTool.UffSections;

namespace UffTool.Elements
{
  /// <summary>
  /// This class represents Uff element CLimit32.
  /// </summary>
  public class CLimit32 : CLimitFloat        
  {
    /// <see cref="ElemHeader.NodeName" />
    public override string NodeName
    {
      get
      {
        // The arrow markers put the index count in the browsing name.
        return "CLimit32 -->" + ParAmount + "<--";
      }
    }
  }
}
