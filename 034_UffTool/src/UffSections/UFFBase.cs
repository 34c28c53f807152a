using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UffTool.UffSections {
  public abstract class UFFBase {
    static UFFBase() {
      sectionSize = 0;
    }

    /// <summary>
    /// Shared by every section instance rather than held per object; the static constructor starts
    /// it at zero.
    /// </summary>
    internal static uint sectionSize;

    protected eUFFSectionType sectionType;
    protected uint SectionSize;
    protected uint Length;
    private uint[] data;
    protected uint[] ClientData;
    /// <summary>
    /// Static, so switching it affects checksum handling in Serialize and DeSerialize for all
    /// sections at once.
    /// </summary>
    internal static bool EncryptionOn;
    protected List<UFFBase> SubSections;
    private uint lansara;

    public uint Lansara {
      get { return lansara; }
      set { lansara = value; }
    }

    /// <summary>
    /// Same semantichs as ToString() on standard objects.
    /// </summary>
    public abstract string NodeName {
      get;
    }

    /// <summary>
    /// Same semantichs as ToSTring() on standard objects.
    /// </summary>
    public abstract string NodeInfo {
      get;
    }

    public eUFFSectionType SectionType {
      get { return sectionType; }
    }

    /// <summary>
    /// The three header words are the checksum, the type and the size, so a section with no client
    /// data has a size of 3.
    /// </summary>
    protected UFFBase() {
      Length = 3;
      SubSections = new List<UFFBase>();
      SectionSize = Length;
    }

    public virtual void Serialize(BinaryWriter writer) {
      int numBytesInData = 0;
      Lansara16 crCcheck;
      if (ClientData != null)
        numBytesInData = ClientData.Length;

      // The checksum is written separately, so the buffer holds only type and size plus client
      // data; with 4 client words it has 6 slots and SectionSize becomes 7.
      data = new uint[(Length - 1) + numBytesInData];
      SectionSize = (uint)(Length + numBytesInData);
      data[0] = (uint)sectionType;
      data[1] = SectionSize;

      if (ClientData != null) {
        Array.Copy(ClientData, 0, data, 2, ClientData.Length);
      }

      // When EncryptionOn is set the checksum is not recomputed and whatever Lansara already holds is
      // written unchanged.
      if (data.Length > 0 && !EncryptionOn) {
        crCcheck = new Lansara16();
        // The checksum covers the type, size and client words, so changing any of them changes
        // what is stored ahead of them.
        Lansara = crCcheck.ComputeUInt32Checksum(data);
      }

      SectionSize = (uint)(Length + numBytesInData);

      // The checksum goes first, followed by each data word as a 4-byte value, giving SectionSize
      // words in total.
      writer.Write(Lansara);
      foreach (uint value in data) {
        writer.Write(value);
      }
    }

    /// <summary>
    /// Rebuilds the header, client words and checksum from the fields already set, as Serialize
    /// does, without consuming bytes from reader.
    /// </summary>
    public virtual void DeSerialize(BinaryReader reader) {
      int numBytesInData = 0;
      Lansara16 crCcheck;
      if (ClientData != null)
        numBytesInData = ClientData.Length;

      data = new uint[(Length - 1) + numBytesInData];
      SectionSize = (uint)(Length + numBytesInData);
      data[0] = (uint)sectionType;
      data[1] = SectionSize;

      if (ClientData != null) {
        Array.Copy(ClientData, 0, data, 2, ClientData.Length);
      }

      if (data.Length > 0 && !EncryptionOn) {
        crCcheck = new Lansara16();
        Lansara = crCcheck.ComputeUInt32Checksum(data);
      }

      SectionSize = (uint)(Length + numBytesInData);
    }

    /// <summary>
    /// Sections accept no children unless a subclass overrides this.
    /// </summary>
    public virtual void AddSubSection(UFFBase sect) { throw new NotSupportedException("Adding a subsection to " + this.GetType().ToString()); }
    public bool HasSubSection(UFFBase sec) { return SubSections.Contains(sec); }

    /// <summary>
    /// Loop through each sub-section and build an UffTreeNode structure used by the GUI.
    /// </summary>
    public virtual UffTreeNode GetNode() {
      UffTreeNode myNode = new UffTreeNode(NodeName, NodeInfo);
      // Builds the tree depth-first, adding children in list order.
      SubSections.ForEach( s => { myNode.AddChildNode(s.GetNode()); } );
      return myNode;
    }

    internal virtual uint SectionCount {
      get {
        // Counts this section plus all descendants, so one child holding two leaves gives 4.
        uint count = 1;
        foreach (UFFBase us in SubSections)
          count += us.SectionCount;
        return count;
      }
    }

    /// <summary>
    /// Builds an indented, human readable description of this section and its sub-sections.
    /// </summary>
    /// <returns></returns>
    public string ToString(int indent) {
      // Each nesting level adds two spaces, and the info line gets an extra tab under the name.
      string _Indent = new string(' ', indent * 2);
      StringBuilder info = new StringBuilder();
      info.AppendLine(_Indent + this.NodeName);
      info.AppendLine(_Indent + "\t" + this.NodeInfo);

      foreach (UFFBase u in this.SubSections)
        info.Append(u.ToString(indent + 1));

      return info.ToString();
    }

  }
}
