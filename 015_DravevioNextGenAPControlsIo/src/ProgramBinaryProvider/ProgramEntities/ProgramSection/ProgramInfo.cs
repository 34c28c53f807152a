using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using UffTool;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection
{
    /// <summary>
    /// Class for file information that should be contained at begin of a program binary
    /// </summary>
    public class ProgramInfo
    {
        /// <summary>
        /// Type of container (use always ProgramInfo)
        /// </summary>
        public ContainerType TypeInt { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

        /// <summary>
        /// Size of program info file container (calculated and set always during program file serialization)
        /// </summary>
        public UInt16 Size { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

        /// <summary>
        /// Unit program version
        /// </summary>
        public UInt32 UserVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Version of compiler process (currently WorkingCopy update date)
        /// </summary>
        public UInt32 EngineVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Version of compiled used blocks
        /// </summary>
        public UInt32 BlockLibraryVersion { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Passcode
        /// </summary>
        public UInt32 Passcode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// program section size
        /// </summary>
        public UInt16 ProgramSectionSize { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

        /// <summary>
        /// data section size
        /// </summary>
        public UInt16 DataSectionSize { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

        /// <summary>
        /// Length of description text
        /// </summary>
        public UInt16 DescLen { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// reserved
        /// </summary>
        public UInt16 Padding { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Free text added to program binary, useful for reidentification
        /// </summary>
        public string DescText { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Instance constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProgramInfo()
        {
            // An empty description keeps ProcessData and GetContainerSize from reading a null
            // DescText on a new instance.
            DescText = string.Empty;
        }

        /// <summary>
        /// Processes certain data, should be called always when changing any val
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ProcessData()
        {
            // Passcode and Padding are always reset to zero here, so any value read by Parse is
            // replaced once this runs.
            Passcode = 0u;
            Padding = 0;
            // DescLen counts UTF-16 characters, not bytes, and the cast to ushort wraps for texts
            // longer than 65535 characters.
            DescLen = (ushort)DescText.Length;
            // Size is computed after DescLen, Passcode and Padding are set, because it sums the
            // 32-bit blocks of every field, including DescText.
            Size = (ushort)GetContainerSize();
            TypeInt = ContainerType.ProgramInfo;
        }

        /// <summary>
        /// returns the size of this container appropriately formatted
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private uint GetContainerSize()
        {
            return (uint)(BinaryHelper.GetNumberOf32BitBlocks((ushort)TypeInt) + BinaryHelper.GetNumberOf32BitBlocks(Size) + BinaryHelper.GetNumberOf32BitBlocks(UserVersion) + BinaryHelper.GetNumberOf32BitBlocks(EngineVersion) + BinaryHelper.GetNumberOf32BitBlocks(BlockLibraryVersion) + BinaryHelper.GetNumberOf32BitBlocks(Passcode) + BinaryHelper.GetNumberOf32BitBlocks(ProgramSectionSize) + BinaryHelper.GetNumberOf32BitBlocks(DataSectionSize) + BinaryHelper.GetNumberOf32BitBlocks(DescLen) + BinaryHelper.GetNumberOf32BitBlocks(Padding) + BinaryHelper.GetNumberOf32BitBlocks(DescText));
        }

        /// <summary>
        /// Writes program binary infoinstance to a file
        /// </summary>
        /// <param name="writer"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void WriteToFile(BinaryWriter writer)
        {
            // Each pair of 16-bit fields forms one 32-bit word. On a little-endian machine the
            // first field goes first so that it lands in the low half of the word. On a big-endian
            // machine the order is swapped to keep the same word layout.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write((ushort)TypeInt);
                writer.Write(Size);
            }
            else
            {
                writer.Write(Size);
                writer.Write((ushort)TypeInt);
            }

            writer.Write(UserVersion);
            writer.Write(EngineVersion);
            writer.Write(BlockLibraryVersion);
            writer.Write(Passcode);

            // This pair is ordered by the same word rule as TypeInt and Size.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write(ProgramSectionSize);
                writer.Write(DataSectionSize);
            }
            else
            {
                writer.Write(DataSectionSize);
                writer.Write(ProgramSectionSize);
            }

            if (BitConverter.IsLittleEndian)
            {
                writer.Write(DescLen);
                writer.Write(Padding);
            }
            else
            {
                writer.Write(Padding);
                writer.Write(DescLen);
            }

            writer.Write(DescText);
        }

        /// <summary>
        /// parses a binary reader to form an instance
        /// </summary>
        /// <param name="reader"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Parse(BinaryReader reader)
        {
            // The read order must mirror WriteToFile exactly, or each 16-bit pair is assigned to
            // the wrong fields.
            if (BitConverter.IsLittleEndian)
            {
                TypeInt = (ContainerType)reader.ReadUInt16();
                Size = reader.ReadUInt16();
            }
            else
            {
                Size = reader.ReadUInt16();
                TypeInt = (ContainerType)reader.ReadUInt16();
            }

            // The check runs after only the first word is read, so a stream that holds another
            // container fails before any version field is taken.
            if (TypeInt != ContainerType.ProgramInfo)
            {
                throw new Exception("Unexpected container type in program info.");
            }

            UserVersion = reader.ReadUInt32();
            EngineVersion = reader.ReadUInt32();
            BlockLibraryVersion = reader.ReadUInt32();
            // Passcode is kept exactly as read here and is only cleared by ProcessData.
            Passcode = reader.ReadUInt32();

            if (BitConverter.IsLittleEndian)
            {
                ProgramSectionSize = reader.ReadUInt16();
                DataSectionSize = reader.ReadUInt16();
            }
            else
            {
                DataSectionSize = reader.ReadUInt16();
                ProgramSectionSize = reader.ReadUInt16();
            }

            if (BitConverter.IsLittleEndian)
            {
                DescLen = reader.ReadUInt16();
                Padding = reader.ReadUInt16();
            }
            else
            {
                Padding = reader.ReadUInt16();
                DescLen = reader.ReadUInt16();
            }

            var builder = new StringBuilder();
            // DescText holds only the DescLen characters. ReadChars may return fewer characters if
            // the stream ends early.
            DescText = builder.Append(reader.ReadChars(DescLen)).ToString();

            // This is the character count of DescText rounded up to whole 32-bit blocks, in bytes.
            int paddedLength = (int)BinaryHelper.Get32BitBlocksInBytes((ushort)BinaryHelper.GetNumberOf32BitBlocks(DescText));
            // The trailing padding characters are read only to move the reader to the end of the
            // container. Appending them to the builder after ToString leaves DescText unchanged.
            builder.Append(reader.ReadChars(paddedLength - DescLen));
        }
    }
}
