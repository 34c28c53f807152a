/*
 * Holds a parameter record built from an IoState. ProcessData takes the pin's initial value and
 * parameter address and zeroes the other three fields. WriteToFile and Parse share a 16-byte
 * layout: three 32-bit fields, then two 16-bit fields whose order follows host byte order.
 */
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using System;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection.DataItems
{
    public class Parameter : IDataItem
    {
        public uint ParValue { get; internal set; }
        public uint ParGroupIdxBit { get; internal set; }
        public uint ParAddress { get; internal set; }
        public ushort ParValueType { get; internal set; }
        public ushort Info { get; internal set; }
        public void ProcessData(IoState ioElement)
        {
            ParValue = ioElement.PinInitValue;
            // The parameter address goes into ParGroupIdxBit, while ParAddress itself is set to
            // zero.
            ParGroupIdxBit = ioElement.ParameterAddress;
            ParAddress = 0;
            ParValueType = 0;
            Info = 0;
        }

        public void WriteToFile(BinaryWriter writer)
        {
            writer.Write(ParValue);
            writer.Write(ParGroupIdxBit);
            writer.Write(ParAddress);

            // Parse reads these two 16-bit fields in the same host-dependent order, so the two
            // methods must change together.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write(ParValueType);
                writer.Write(Info);
                return;
            }

            writer.Write(Info);
            writer.Write(ParValueType);
        }
        public uint CalculateSize()
        {
            // Adds up BinaryHelper's 32-bit block count for each of the five fields.
            return (uint)(BinaryHelper.GetNumberOf32BitBlocks(ParValue) + BinaryHelper.GetNumberOf32BitBlocks(ParGroupIdxBit) + BinaryHelper.GetNumberOf32BitBlocks(ParAddress) + BinaryHelper.GetNumberOf32BitBlocks(ParValueType) + BinaryHelper.GetNumberOf32BitBlocks(Info));
        }
        public void Parse(BinaryReader reader)
        {
            // Reads the fields in the order WriteToFile writes them; a stream that ends too soon
            // makes BinaryReader throw EndOfStreamException.
            ParValue = reader.ReadUInt32();
            ParGroupIdxBit = reader.ReadUInt32();
            ParAddress = reader.ReadUInt32();

            if (BitConverter.IsLittleEndian)
            {
                ParValueType = reader.ReadUInt16();
                Info = reader.ReadUInt16();
                return;
            }

            Info = reader.ReadUInt16();
            ParValueType = reader.ReadUInt16();
        }
    }
}
