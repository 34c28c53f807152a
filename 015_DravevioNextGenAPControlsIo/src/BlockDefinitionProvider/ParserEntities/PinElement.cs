/*
 * Decodes a pin as a data type, a text type, a text length and that many characters. It returns
 * the number of bytes it consumed so that callers can keep a running total of record length.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Dravevio.NextGenAP.Controls.Io.BlockDefinitionProvider.ParserEntities
{
  public class PinElement
  {
    public enum PinType : UInt16
    {
      Boolean = 0x00,
      Numeric = 0x01,
      InvertedBoolean = 0x02,
      InvertedNumeric = 0x03
    }

    public enum PinAddressType : UInt16
    {
      ParameterGroupAndIndex = 0x0001,
      ParameterPointer = 0x0002,
      ParameterBitPointer = 0x0003
    }

    #region Properties
    public PinType PinDataType { get; internal set; }
    public BlockDefinitionParser.TextType TextType { get; internal set; }
    public UInt16 TextLen { get; internal set; }
    public String TextData { get; internal set; }
    #endregion

    public Int32 Parse(
        BinaryReader reader)
    {
      var p = 0;
      PinDataType = (PinType)reader.ReadUInt16();
      p += 2;
      // The text type takes two bytes in the stream, but only the low byte is kept before the cast
      // to the enum.
      TextType = (BlockDefinitionParser.TextType)(Byte)reader.ReadUInt16();
      p += 2;
      TextLen = reader.ReadUInt16();
      p += 2;
      var text = new StringBuilder();
      TextData = text.Append(reader.ReadChars(TextLen)).ToString();
      // The result is six header bytes plus TextLen, for example 11 for a five-character text, and
      // callers add it to their running length.
      return p + TextLen;
    }
  }
}
