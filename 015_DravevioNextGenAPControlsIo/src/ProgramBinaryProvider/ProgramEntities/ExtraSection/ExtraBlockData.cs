/*
 * Holds an extra-section record that pairs a block's execution id with its X and Y coordinates. It
 * is stored as a 16-bit type and size followed by three 32-bit values. Building one from a
 * BlockContainer copies that block's values. Parse reads a record and writes its coordinates back
 * onto the block container in a ProgramSection that has the same execution id.
 */
using System;
using System.IO;
using System.Linq;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection {
  public class ExtraBlockData {
    public ContainerType Type { get; internal set; }

    public ushort Size { get; internal set; }

    public uint ExecutionId { get; private set; }

    public uint CoordX { get; private set; }

    public uint CoordY { get; private set; }

    public ExtraBlockData() {
    }

    public ExtraBlockData(BlockContainer sourceBlockContainer) {
      Type = ContainerType.Block;

      // GetCurrentSize reads the fields as they stand here, so Size is still zero and the id and
      // coordinates have not been copied yet.
      Size = GetCurrentSize();

      SetValuesFromBlockContainer(sourceBlockContainer);
    }

    private void SetValuesFromBlockContainer(BlockContainer b) {
      if (b == null) throw new System.ArgumentNullException("b", "cannot be null");

      ExecutionId = b.ExecutionId;
      CoordX = b.CoordX;
      CoordY = b.CoordY;
    }

    private ushort GetCurrentSize() {
      return (ushort)(BinaryHelper.GetNumberOf32BitBlocks(Size) + BinaryHelper.GetNumberOf32BitBlocks((ushort)Type) + BinaryHelper.GetNumberOf32BitBlocks(ExecutionId) + BinaryHelper.GetNumberOf32BitBlocks(CoordX) + BinaryHelper.GetNumberOf32BitBlocks(CoordY));
    }

    public void WriteToFile(BinaryWriter writer) {
      // Type and Size swap order by host endianness, and Parse applies the same rule, so a file
      // read back on a host of the same endianness matches.
      if (BitConverter.IsLittleEndian) {
        writer.Write((ushort) Type);
        writer.Write(Size);
      }
      else {
        writer.Write(Size);
        writer.Write((ushort) Type);
      }

      writer.Write(ExecutionId);
      writer.Write(CoordX);
      writer.Write(CoordY);
    }

    public void Parse(BinaryReader reader, ProgramSection.ProgramSection programSection) {
      if (BitConverter.IsLittleEndian) {
        Type = (ContainerType) reader.ReadUInt16();
        Size = reader.ReadUInt16();
      }
      else {
        Size = reader.ReadUInt16();
        Type = (ContainerType) reader.ReadUInt16();
      }

      ExecutionId = reader.ReadUInt32();
      CoordX = reader.ReadUInt32();
      CoordY = reader.ReadUInt32();

      // Top-level blocks are searched first, and the first match ends the method. If no container
      // anywhere has this id, the record is read but nothing changes.
      if (programSection.BlockContainers.Any(c => c.ExecutionId == ExecutionId)) {
        var b = programSection.BlockContainers.FirstOrDefault(c => c.ExecutionId == ExecutionId);

        if (b == null) return;

        b.CoordX = CoordX;
        b.CoordY = CoordY;
        return;
      }

      // Only the first sequence state holding the id is updated before returning.
      foreach (var state in programSection.SequenceStateContainers) {
        if (!state.BlockContainers.Any(sc => sc.ExecutionId == ExecutionId)) continue;
        var c = state.BlockContainers.FirstOrDefault(sc => sc.ExecutionId == ExecutionId);

        if (c == null) return;

        c.CoordX = CoordX;
        c.CoordY = CoordY;
        return;
      }
    }
  }
}
