/*
 * Builds 16-bit word images of a drive program from its info, program and data sections and feeds
 * them to a LANSARA generator to get checksums. Each helper writes sections into a MemoryStream,
 * records the byte count, rewinds and reads the bytes back as ushort words. The full image puts
 * zero padding between the program and data parts, sized from the drive memory given to the
 * constructor. The split images let program and data checksums be computed apart and packed into
 * one uint. Derived classes must assign ProgramInfo and the section properties before any checksum
 * method runs, since every helper dereferences them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.BinaryIO;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.Io.StateProvider;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider
{
    public abstract partial class BinaryProcessor
    {
        /// <summary>
        /// Drive memory size from the constructor; only GetLansaraArrayData reads it, halving it to
        /// size the zero padding.
        /// </summary>
        protected uint _availableDriveMemorySize;
        protected DiagramStateProvider _stateProvider;
        public ProgramInfo ProgramInfo { get; protected set; }
        public ProgramSection ProgramSection { get; protected set; }
        public DataSection DataSection { get; protected set; }
        public CommentSection CommentSection { get; protected set; }
        public ExtraSection ExtraSection { get; protected set; }
        /// <summary>
        /// Shared by both checksum methods; GetCalculatedCrcs calls it twice, once per image.
        /// </summary>
        protected LansaraGenerator _lansaraGenerator;

        /// <summary>
        /// Hook for registering program instructions; no part of the tree supplies one.
        /// </summary>
        partial void RegiterInstructions();

        /// <summary>
        /// The hook runs after the generator and state provider exist but before the memory size is
        /// stored, so inside it _availableDriveMemorySize is still 0.
        /// </summary>
        protected BinaryProcessor(uint availableMemorySize)
        {
            _lansaraGenerator = new LansaraGenerator();
            _stateProvider = new DiagramStateProvider();
            RegiterInstructions();
            _availableDriveMemorySize = availableMemorySize;
        }

        protected List<ushort> GetLansaraArrayData(BinGeneratorWriteMode writeMode, out int sizeInBytes)
        {
            // Section sizes are taken as word counts and doubled to bytes.
            int programInfoSizeInBytes = (ProgramInfo.Size + ProgramSection.Size) * 2;
            int dataSectionSizeInBytes = (DataSection.Size) * 2;

            // Example: 4096 available, info plus program 100 words (200 bytes), data 50 words (100
            // bytes): 4096/2 - 200 - 100 - 2 = 1746 padding words.
            double requiredMemory = _availableDriveMemorySize / 2d - programInfoSizeInBytes - dataSectionSizeInBytes - 2;
            List<ushort> list = new List<ushort>();

            using (MemoryStream ms = new MemoryStream())
            {
                // The writer type depends on host byte order: String32AppendBinaryWriter on
                // little-endian hosts, LittleEndianBinaryWriter otherwise.
                using (BinaryWriter writer = BitConverter.IsLittleEndian ? (BinaryWriter)new String32AppendBinaryWriter(ms) : new LittleEndianBinaryWriter(ms))
                {
                    ProgramInfo.WriteToFile(writer);
                    ProgramSection.WriteToFile(writer, writeMode);

                    // A zero or negative result writes no padding; a fractional one rounds up, so
                    // 2.5 writes three words.
                    for (int i = 0; i < requiredMemory; ++i)
                        writer.Write((ushort)0);

                    DataSection.WriteToFile(writer);

                    // Taken before rewinding, so it counts info, program, padding and data bytes.
                    sizeInBytes = (int)ms.Position;

                    // Without the rewind the reader would start at the end and the list would stay
                    // empty.
                    ms.Seek(0, SeekOrigin.Begin);
                    using (var reader = BitConverter.IsLittleEndian ? new BinaryReader(ms) : new LittleEndianBinaryReader(ms))
                    {
                        // Reads two bytes per word; an odd byte count makes the last ReadUInt16
                        // throw EndOfStreamException.
                        while (ms.Position < ms.Length)
                            list.Add(reader.ReadUInt16());
                    }
                }
            }

            return list;
        }

        protected List<ushort> GetLansaraProgramData(BinGeneratorWriteMode writeMode, out int sizeInBytes)
        {
            var list = new List<ushort>();

            using (var ms = new MemoryStream())
            {
                using (BinaryWriter writer = BitConverter.IsLittleEndian ? (BinaryWriter)new String32AppendBinaryWriter(ms) : new LittleEndianBinaryWriter(ms))
                {
                    ProgramInfo.WriteToFile(writer);
                    ProgramSection.WriteToFile(writer, writeMode);

                    // No padding or data section here, so this covers only info and program bytes.
                    sizeInBytes = (int)ms.Position;

                    ms.Seek(0, SeekOrigin.Begin);
                    using (var reader = BitConverter.IsLittleEndian ? new BinaryReader(ms) : new LittleEndianBinaryReader(ms))
                    {
                        while (ms.Position < ms.Length)
                            list.Add(reader.ReadUInt16());
                    }
                }
            }

            return list;
        }

        protected List<ushort> GetLansaraDataSectionData(BinGeneratorWriteMode writeMode, out int sizeInBytes)
        {
            var list = new List<ushort>();

            using (var ms = new MemoryStream())
            {
                using (BinaryWriter writer = BitConverter.IsLittleEndian ? (BinaryWriter)new String32AppendBinaryWriter(ms) : new LittleEndianBinaryWriter(ms))
                {
                    // Only the data section is serialized, with no ProgramInfo header in front.
                    DataSection.WriteToFile(writer);

                    sizeInBytes = (int)ms.Position;

                    ms.Seek(0, SeekOrigin.Begin);
                    using (var reader = BitConverter.IsLittleEndian ? new BinaryReader(ms) : new LittleEndianBinaryReader(ms))
                    {
                        while (ms.Position < ms.Length)
                            list.Add(reader.ReadUInt16());
                    }
                }
            }

            return list;
        }

        public uint GetCalculatedLansara()
        {
            int sizeInBytes;
            // Uses the padded full image in Default mode; the byte count is discarded.
            var data = GetLansaraArrayData(BinGeneratorWriteMode.Default, out sizeInBytes).ToArray();
            return _lansaraGenerator.GetLansara(data);
        }

        /// <summary>
        /// Packs the data checksum into the high 16 bits and the program checksum into the low 16
        /// bits. Each LANSARA is truncated to 16 bits.
        /// </summary>
        public uint GetCalculatedCrcs(uint engineVersion)
        {
            ushort programLansara = 0, dataLansara = 0;

            int sizeInBytes;
            ushort[] list, listDataSection;
            list = GetLansaraProgramData(BinGeneratorWriteMode.SequenceProgramming, out sizeInBytes).ToArray();
            listDataSection = GetLansaraDataSectionData(BinGeneratorWriteMode.SequenceProgramming, out sizeInBytes).ToArray();

            // Runs at most once because of the break; an empty data section skips it and leaves
            // dataLansara at 0.
            for (var i = 0; i < listDataSection.Length; i++)
            {
                dataLansara = (ushort)_lansaraGenerator.GetLansara(listDataSection);
                if (listDataSection.Length > 0)
                    break;
            }

            programLansara = (ushort)_lansaraGenerator.GetLansara(list);

            // Example: data 0x1234 and program 0xABCD give 0x12340000 + 0xABCD = 0x1234ABCD.
            return ((uint)dataLansara << 16) + programLansara;
        }
    }
}
