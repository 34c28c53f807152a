/*
 * Holds the header shared by program containers: a 16-bit container type and a 16-bit size, which
 * can be set only within the assembly.
 */
using System;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities
{
    public class BaseContainer
    {
        public ContainerType Type { get; internal set; }
        public ushort Size { get; internal set; }

        /// <summary>
        /// Adds the helper's block counts for Size and for Type's numeric value, and truncates the
        /// sum to ushort.
        /// </summary>
        internal virtual ushort CalculateSize()
        {
            return (ushort)(BinaryHelper.GetNumberOf32BitBlocks(Size)
                            + BinaryHelper.GetNumberOf32BitBlocks((ushort)Type));
        }

        /// <summary>
        /// On little-endian hosts Type is written first; on other hosts Size is written first.
        /// Parse uses the same order, so writing and reading on hosts of the same byte order
        /// round-trips.
        /// </summary>
        public virtual void WriteToFile(BinaryWriter writer)
        {
            if (BitConverter.IsLittleEndian)
            {
                writer.Write((ushort) Type);
                writer.Write(Size);
            }
            else
            {
                //Switch the ushorts / swap the bytes
                writer.Write(Size);
                writer.Write((ushort)Type);
            }
        }

        public virtual void Parse(BinaryReader reader)
        {
            if (BitConverter.IsLittleEndian)
            {
                Type = (ContainerType)reader.ReadUInt16();
                Size = reader.ReadUInt16();
            }
            else
            {
                Size = reader.ReadUInt16();
                Type = (ContainerType)reader.ReadUInt16();
            }
        }
    }
}
