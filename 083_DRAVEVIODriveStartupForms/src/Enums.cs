/*
 * Defines two plain enums whose values are implicit, starting at zero.
 */
namespace DRAVEVIO.DriveStartup.Forms {
  public enum ENodeType {
    /// <summary>
    /// TRoot is zero, so it is the default ENodeType.
    /// </summary>
    TRoot,
    TNode,
    TLeaf
  }

  public enum ESelectionMode {
    /// <summary>
    /// All is zero, so it is the default ESelectionMode.
    /// </summary>
    All,
    AtTheSameLevel,
    WithTheSameTag
  }
}
