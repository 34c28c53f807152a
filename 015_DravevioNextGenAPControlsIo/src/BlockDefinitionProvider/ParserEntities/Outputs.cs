/*
 * Reads a count and size header, then ListCount OutputItem records in sequence, each ending where
 * the next begins.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
  public class Outputs : ItemList
  {
    public List<OutputItem> Items { get; internal set; }

    public override void Parse(
        BinaryReader reader)
    {
      Int32 i = 0;
      OutputItem newItem;

      ListCount = (UInt16)(reader.ReadUInt16());
      ListSize = (UInt32)(reader.ReadUInt32());
      // A new list is created on every call, so a ListCount of zero still gives an empty, non-null
      // Items.
      Items = new List<OutputItem>();

      for (i = 0; i < ListCount; i++)
      {
        newItem = new OutputItem();
        newItem.Parse(reader);
        Items.Add(newItem);
      }
    }
  }
}
