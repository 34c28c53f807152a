/*
 * Reads a pin group header of four 16-bit fields, followed by NPins PinElement entries. It returns
 * the total bytes consumed so that a caller can account for the group's length in the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
  public class PinGroup
  {
    public enum PinGroupType : UInt16
    {
      Fixed = 0,
      Additive = 1,
      Hidden = 3
    }

    #region Properties
    public UInt16 Index { get; internal set; }
    public UInt16 NPins { get; internal set; }
    public PinGroupType Type { get; internal set; }
    public UInt16 Size { get; internal set; }
    public List<PinElement> Pins { get; internal set; }
    #endregion

    public Int32 Parse(
        BinaryReader reader)
    {
      var length = 0;
      var i = 0;

      Index = (UInt16)(reader.ReadUInt16());
      length += 2;

      NPins = (UInt16)(reader.ReadUInt16());
      length += 2;

      Type = (PinGroupType)(UInt16)(reader.ReadUInt16());
      length += 2;

      Size = (UInt16)(reader.ReadUInt16());
      length += 2;

      Pins = new List<PinElement>();

      // Each pin adds the size it returns, so two pins with texts of 3 and 4 characters give 8 + 9
      // + 10 = 27 bytes.
      for (i = 0; i < NPins; i++)
      {
        PinElement newItem = new PinElement();
        length += (Int32)(newItem.Parse(reader));
        Pins.Add(newItem);
      }

      return length;
    }
  }
}
