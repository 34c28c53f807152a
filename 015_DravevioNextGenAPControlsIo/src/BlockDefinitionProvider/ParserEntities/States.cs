/*
 * Reads a count and size header, then ListCount State records one after another from the same
 * reader.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
  public class States : ItemList
  {
    public List<State> Items { get; internal set; }

    public override void Parse(
        BinaryReader reader)
    {
      Int32 index;
      State newItem;

      ListCount = (UInt16)(reader.ReadUInt16());
      ListSize = (UInt32)(reader.ReadUInt32());
      // Items is replaced on every call, so parsing again discards the earlier entries.
      Items = new List<State>();

      for (index = 0; index < ListCount; index++)
      {
        newItem = new State();
        newItem.Parse(reader);
        Items.Add(newItem);
      }
    }
  }
}
