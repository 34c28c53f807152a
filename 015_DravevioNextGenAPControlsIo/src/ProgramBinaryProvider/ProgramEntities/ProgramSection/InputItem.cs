/*
 * Describes one block input entry. ProcessData sorts an IoState by its runtime type into a
 * ConnectionType and stores the id with a tooltip comment. WriteToFile and Parse exchange an
 * 8-byte record: two 16-bit fields, then a 32-bit value. Both methods pick the order of the 16-bit
 * fields from the host byte order, so a record written on one kind of host reads back correctly on
 * a host of the same kind.
 */
using System;
using System.IO;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Resources.Io;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

public class InputItem
{
  public enum InputType : ushort
  {
    Boolean = 0,
    Numeric = 1,
    InvertedBoolean = 2,
    InvertedNumeric = 3,
  }

  public InputType Type { get; private set; }

  public ConnectionType Connection { get; private set; }

  public void SetConnection(ConnectionType connection)
  {
    this.Connection = connection;
  }

  public uint IdOrValueOrAddr { get; private set; }

  public string? CommentText { get; set; }

  public void ProcessData(IoState ioElement, InputType inputType, uint diagramInputIdOrConnectedBlockId)
  {
    Type = inputType;
    Connection = ConnectionType.NoConnection;
    // With a null element, Type is set and Connection is NoConnection, but IdOrValueOrAddr and
    // CommentText keep their earlier values.
    if (ioElement == null)
    {
      return;
    }

    var type = System.Type.GetType(ioElement.Type)!;
    if (type == typeof(ConstantNumericIoElement))
    {
      Connection = ConnectionType.Constant;
    }
    else if (type == typeof(ConstantBooleanIoElement))
    {
      Connection = ConnectionType.Constant;
    }
    else if (type == typeof(NumericIoElement))
    {
      Connection = ConnectionType.OutputOfBlock;
    }
    else if (type == typeof(BooleanIoElement))
    {
      Connection = ConnectionType.OutputOfBlock;
    }
    else if (type == typeof(ParameterNumericIoElement))
    {
      // ParameterAddressType is cast straight into ConnectionType, so its numbers must match the
      // enum values.
      Connection = (ConnectionType)ioElement.ParameterAddressType;
    }
    else if (type == typeof(ParameterBooleanIoElement))
    {
      Connection = (ConnectionType)ioElement.ParameterAddressType;
    }
    else if (type.IsSubclassOf(typeof(NumericIoElement)))
    {
      Connection = (ConnectionType)ioElement.ParameterAddressType;
    }
    else if (type.IsSubclassOf(typeof(BooleanIoElement)))
    {
      Connection = (ConnectionType)ioElement.ParameterAddressType;
    }

    IdOrValueOrAddr = diagramInputIdOrConnectedBlockId;
    CommentText = string.Format(
      StringResources.ProgramTransferInformation_TooltipText,
      ioElement.LabelHeader ?? string.Empty,
      ioElement.LabelContent ?? string.Empty);
  }

  public void WriteToFile(BinaryWriter writer)
  {
    // On a little-endian host, Type goes first and then Connection. For example, Numeric (1) with
    // Constant gives the bytes 01 00 and then Connection's two bytes. A big-endian host swaps the
    // two fields.
    if (BitConverter.IsLittleEndian)
    {
      writer.Write((ushort) this.Type);
      writer.Write((ushort) this.Connection);
    }
    else
    {
      writer.Write((ushort) this.Connection);
      writer.Write((ushort) this.Type);
    }

    // The 32-bit value always follows the 4 header bytes, whatever the host byte order.
    writer.Write(this.IdOrValueOrAddr);
  }

  public void Parse(BinaryReader reader)
  {
    // This mirrors the field order of WriteToFile, so Type and Connection land in the right
    // properties.
    if (BitConverter.IsLittleEndian)
    {
      this.Type = (InputType) reader.ReadUInt16();
      this.Connection = (ConnectionType) reader.ReadUInt16();
      this.IdOrValueOrAddr = reader.ReadUInt32();
    }
    else
    {
      this.Connection = (ConnectionType) reader.ReadUInt16();
      this.Type = (InputType) reader.ReadUInt16();
      this.IdOrValueOrAddr = reader.ReadUInt32();
    }
  }
}
