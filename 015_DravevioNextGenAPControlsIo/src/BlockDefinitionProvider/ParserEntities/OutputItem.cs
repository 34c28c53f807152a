/*
 * Reads one output record from a binary stream and leaves the reader at the start of the next
 * record. The record holds a length prefix, a PinElement, an id, an address type and an address,
 * plus an initial value when the length leaves room, and any bytes left after that are skipped.
 */
using System;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
  public class OutputItem
  {
    #region Properties
    public UInt16 Len { get; internal set; }
    public PinElement PinElement { get; internal set; }
    public UInt32 Id { get; internal set; }
    public PinElement.PinAddressType PinAddressType { get; internal set; }
    public UInt32 PinAddress { get; internal set; }
    public UInt32 PinInitValue { get; internal set; }
    #endregion

    public void Parse(
        BinaryReader reader)
    {
      Int32 length = 0;
      Int32 i = 0;

      // Len covers the whole record, including its own two bytes, which is why length starts from
      // 2.
      Len = reader.ReadUInt16();
      length += 2;

      this.PinElement = new PinElement();
      length += this.PinElement.Parse(reader);

      Id = (UInt32)(reader.ReadUInt32());
      length += 4;

      PinAddressType = (PinElement.PinAddressType)(UInt16)reader.ReadUInt16();
      length += 2;

      PinAddress = (UInt32)(reader.ReadUInt32());
      length += 4;

      // With a 5-character pin text the fields read so far total 23 bytes, so PinInitValue is read
      // whenever Len exceeds 23.
      if (Len > length)
      {
        PinInitValue = (UInt32)(reader.ReadUInt32());
        length += 4;
      }

      // If Len is smaller than the bytes already read, remaining is negative and nothing is
      // skipped.
      Int32 remaining = Len - length;
      for (i = 0; i < remaining; i++)
      {
        reader.ReadByte();
      }
    }
  }
}
