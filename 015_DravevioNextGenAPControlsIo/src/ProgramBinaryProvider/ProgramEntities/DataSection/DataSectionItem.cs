/*
 * Builds one data-section entry from an IoState, computes its size, and writes it to or reads it
 * from a binary stream. ProcessData picks the entry's connection type, Id and payload (Parameter,
 * Constant or none) by the runtime type named in the input. The caller's dynamicId is taken as the
 * Id in some branches and is always replaced with the resulting Id on success. Size is computed
 * only after the payload has filled itself from the input.
 */
using System;
using System.IO;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.BooleanIoElements;
using Dravevio.NextGenAP.Controls.IOElements.BlockIoElements.DoubleIoElements;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection.DataItems;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection
{
    public class DataSectionItem
    {
        public uint Id { get; internal set; }

        public ConnectionType Type { get; internal set; }

        public ushort Size { get; internal set; }

        public IDataItem DataItem { get; internal set; }

        public bool ProcessData(IoState input, ref uint dynamicId)
        {
            // Type.GetType returns null for an unresolvable name, and null matches none of the
            // comparisons, so such inputs fall to the final branch.
            var type = System.Type.GetType((string)input.Type);

            if (type == typeof(ParameterBooleanIoElement) || type == typeof(ParameterNumericIoElement)
                || type == typeof(ParameterBooleanDiagramOutput) || type == typeof(ParameterNumericDiagramOutput))
            {
                // A parameter element without an address yields no entry; false is returned with
                // the fields and dynamicId left as they were.
                if (input.ParameterAddress != 0)
                {
                    Type = (ConnectionType)input.ParameterAddressType;
                    Id = dynamicId;
                    DataItem = new Parameter();
                }
                else
                {
                    return false;
                }
            }
            else if (type == typeof(ConstantBooleanIoElement) || type == typeof(ConstantNumericIoElement))
            {
                Type = ConnectionType.Constant;
                Id = dynamicId;
                DataItem = new Constant();
            }
            else if (type == typeof(StateTransitionDiagramOutput))
            {
                Type = ConnectionType.StateTransition;
                // For example, Order 3 gives Id 536870915.
                Id = 536870912u + input.Order;
                DataItem = null;
            }
            else
            {
                Type = (ConnectionType)input.ParameterAddressType;                
                Id = input.IoElementIdentifier;
                DataItem = new Parameter();
            }

            if (DataItem != null)
            {
                // The payload must be filled before sizing so that CalculateSize sees its content.
                DataItem.ProcessData(input);
            }

            // Inside the calculation, Size still holds its value from before this assignment.
            Size = (ushort)CalculateDataSectionItemSize();

            // Hands this Id back, so the next Parameter or Constant entry takes it as its own Id.
            dynamicId = Id;

            return true;
        }

        private uint CalculateDataSectionItemSize()
        {
            // Adds the block counts of the three header fields and the payload's CalculateSize in
            // a float, then truncates the sum to uint.
            float dataSize = BinaryHelper.GetNumberOf32BitBlocks(Id);

            dataSize += BinaryHelper.GetNumberOf32BitBlocks((ushort)Type);

            dataSize += BinaryHelper.GetNumberOf32BitBlocks(Size);

            if (DataItem != null)
            {
                dataSize += (float)DataItem.CalculateSize();
            }

            return (uint)dataSize;
        }

        public void WriteToFile(BinaryWriter writer)
        {
            writer.Write(Id);

            // Id is written first; the order of Type and Size depends on the host's byte order.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write((ushort)Type);
                writer.Write(Size);
            }
            else
            {
                writer.Write(Size);
                writer.Write((ushort)Type);
            }

            if (DataItem != null)
            {
                DataItem.WriteToFile(writer);
            }
        }

        public void Parse(BinaryReader reader)
        {
            Id = reader.ReadUInt32();

            Type = (ConnectionType)reader.ReadUInt16();

            Size = reader.ReadUInt16();

            // StateTransition entries carry no payload, so Parse stops after the header.
            if (Type == ConnectionType.Constant)
            {
                DataItem = new Constant();
            }
            else if (Type == ConnectionType.Parameter
                || Type == ConnectionType.ParameterPointer
                || Type == ConnectionType.ParameterBitPointer)
            {
                DataItem = new Parameter();
            }
            else if (Type == ConnectionType.StateTransition)
            {
                DataItem = null;
            }

            if (DataItem == null)
            {
                return;
            }

            DataItem.Parse(reader);
        }
    }
}
