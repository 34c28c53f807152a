/*
 * Parses a program binary from a file or stream into the section objects inherited from the base
 * class, and keeps the header's stored lansara value. ReadFile checks that the file exists and
 * hands an open stream to ReadStream. ReadStream picks a reader by host byte order, creates fresh
 * section objects, and then reads in a fixed order: the 32-bit lansara value, program info, the
 * program section, the data section, and then optional tagged sections until four or fewer bytes
 * remain. Both section sizes are copied from program info, so it must be parsed first.
 */
using System;
using System.IO;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider
{
    public class ProgramBinaryParser : BinaryProcessor
    {
        public ProgramBinaryParser(uint availableMemorySize) : base(availableMemorySize) {}
        /// <summary>
        /// Passes 2048 to the base class as the available memory size.
        /// </summary>
        public ProgramBinaryParser() : base(2048) {}

        public void ReadFile(string filePath)
        {
            if (!File.Exists(filePath))
                throw new FileNotFoundException(
                    $"{filePath} was not found");

            using (FileStream fs = File.OpenRead(filePath))
            {
                ReadStream(fs);    
            }
        }
        public void ReadStream(Stream stream)
        {
            // The custom reader is chosen only when the host is not little-endian.
            BinaryReader reader = (BitConverter.IsLittleEndian)
                ? new BinaryReader(stream)
                : new Controls.Io.ProgramBinaryProvider.BinaryIO.LittleEndianBinaryReader(stream);

            // When the standard BinaryReader is used, disposing it also closes the caller's
            // stream, so the stream can't be reused after ReadStream.
            using (reader)
            {
                // Reading Length needs a seekable stream; empty input is rejected before any
                // section object is replaced.
                if (reader.BaseStream.Length == 0)
                    throw new FileFormatException("Dataformat not supported for this version");

                ProgramInfo = new ProgramInfo();
                ProgramSection = new ProgramSection();
                DataSection = new DataSection();
                CommentSection = new CommentSection();
                ExtraSection = new ExtraSection();

                // The first four bytes hold the stored lansara value. The later parses rely on the
                // reader being positioned just after it.
                _lansaraGenerator.Parse(reader);
                ProgramInfo.Parse(reader);
                ProgramSection.Size = ProgramInfo.ProgramSectionSize;
                ProgramSection.Parse(reader, ProgramInfo);
                DataSection.Size = ProgramInfo.DataSectionSize;
                DataSection.Parse(reader);

                //This is where we read the optional sections
                while (reader.BaseStream.Length - reader.BaseStream.Position > 4)
                {
                    ContainerType type = (ContainerType)reader.ReadUInt16();
                    ushort size = reader.ReadUInt16();

                    if (type == ContainerType.Comments)
                        CommentSection.Parse(reader, type, size);
                    else if (type == ContainerType.Extra)
                        ExtraSection.Parse(reader, ProgramSection, type, size);
                }
            }
        }

        /// <summary>
        /// Returns the value read by the last ReadStream, not a value computed from the file's
        /// contents.
        /// </summary>
        public uint GetLansaraFromFile()
        {
            return _lansaraGenerator.Lansara;
        }
    }
}
