/*
 * Holds a name, an info string and a list of child nodes, forming the tree that
 * UffContainer.GetHeaderSectionNode returns for the header.
 */
#region using

using System.Collections.Generic;

#endregion

namespace UffTool
{
    #region using

    using System.Runtime.CompilerServices;

    #endregion

    public class UffTreeNode
  {
    private string name;
    private string info;
    private List<UffTreeNode> childNodes;

    public string Name
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => name;
      [MethodImpl(MethodImplOptions.NoInlining)] set => name = value;
    }

    public string Info
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => info;
      [MethodImpl(MethodImplOptions.NoInlining)] set => info = value;
    }

    public List<UffTreeNode> ChildNodes
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => childNodes;
      [MethodImpl(MethodImplOptions.NoInlining)] set => childNodes = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public UffTreeNode(string name, string info)
    {
      Name = name;
      Info = info;
      // Starting with an empty list lets AddChildNode work immediately. If the setter later
      // assigns null, both AddChildNode overloads throw.
      ChildNodes = new List<UffTreeNode>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddChildNode(string name, string info) => ChildNodes.Add(new UffTreeNode(name, info));

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddChildNode(UffTreeNode node) => ChildNodes.Add(node);
  }
}
