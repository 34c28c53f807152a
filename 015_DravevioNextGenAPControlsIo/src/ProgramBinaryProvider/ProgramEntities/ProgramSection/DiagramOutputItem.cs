/*
 * Holds one diagram output entry of a program section. ProcessData fills it from an IoState,
 * rejecting parameter outputs that have no address, and stores the id plus a tooltip comment.
 * WriteToFile and Parse move only IdOrAddress, as one 32-bit unsigned value.
 */
using System;
using System.IO;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Resources.Io;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

public class DiagramOutputItem
{
  public uint IdOrAddress { get; private set; }

  public string? CommentText { get; set; }

  public bool ProcessData(IoState diagramOutputState, uint id)
  {
    if (diagramOutputState.Type == typeof(ParameterBooleanDiagramOutput).ToString()
        || diagramOutputState.Type == typeof(ParameterNumericDiagramOutput).ToString())
    {
      // A parameter output whose ParameterAddress is 0 makes ProcessData return false and leaves
      // IdOrAddress and CommentText as they were.
      if (diagramOutputState.ParameterAddress == 0)
      {
        return false;
      }
    }

    IdOrAddress = id;

    CommentText = string.Format(
      StringResources.ProgramTransferInformation_TooltipText,
      diagramOutputState.LabelHeader ?? string.Empty,
      diagramOutputState.LabelContent ?? string.Empty);
    return true;
  }

  public void WriteToFile(BinaryWriter writer)
  {
    // This writes 4 bytes, which Parse reads back in the same form.
    writer.Write(this.IdOrAddress);
  }

  public void Parse(BinaryReader reader)
  {
    this.IdOrAddress = reader.ReadUInt32();
  }
}
