/*
 * Builds a program binary from a diagram or sequence host. Each public entry point gets the host's
 * state from the state provider and maps it onto this generator's ProgramInfo and sections. It
 * then calls a shared writer with a write mode: Default for diagrams, SequenceProgramming for
 * sequences. The writer first works out the size, using one LANSARA array for engine major version
 * 1 or lower, or separate program and data-section blocks with section CRCs above that. It then
 * writes the LANSARA data, the program info and the four sections in a fixed order to a file or
 * memory stream. All calls map onto the same instance state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.Io.StateProvider;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Core.Converters;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.BinaryIO;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider
{
    /// <summary>
    /// Handles the binary generation request and create binary array which can be written into a flash
    /// </summary>
    public partial class ProgramBinaryGenerator : BinaryProcessor
    {
        #region Constructor
        /// <summary>
        /// Uses 2048 as the available memory size when the caller gives none.
        /// </summary>
        public ProgramBinaryGenerator()
            : this(2048u)
        {
        }

        public ProgramBinaryGenerator(uint availableMemorySize)
            : base(availableMemorySize)
        {
            // The sections start empty here and are filled by the mapper before any write, so a
            // write without mapping uses these fresh instances.
            ProgramInfo = new ProgramInfo();
            ProgramSection = new ProgramSection();
            DataSection = new DataSection();
            CommentSection = new CommentSection();
            ExtraSection = new ExtraSection();
        }
        #endregion
        #region private variables
        /// <summary>
        /// Total size of binary in bytes
        /// </summary>
        public int SizeInBytes { get; private set; }
        #endregion

        #region exposed Method
        public void WriteToFile(string filePath, SequenceHost sequenceHost)
        {
            // State is fetched, mapped onto this instance, and only then written, because the
            // writer reads ProgramInfo and the sections from this object.
            SequenceHostState sequenceHostState = _stateProvider.GetSequenceHostState(sequenceHost);
            Mapper<SequenceHostState, ProgramBinaryGenerator> mapper = new Mapper<SequenceHostState, ProgramBinaryGenerator>();
            // The existing ProgramInfo is registered under the "programInfo" key, and this
            // generator is passed by ref as the mapping target.
            mapper.Properties.Add("programInfo", ProgramInfo);
            ProgramBinaryGenerator target = this;
            mapper.Map(sequenceHostState, ref target);
            // Sequence programs use the SequenceProgramming write mode, which changes how the
            // program section and its LANSARA data are produced.
            WriteToFile(filePath, BinGeneratorWriteMode.SequenceProgramming);
        }

        public void WriteToFile(string filePath, DiagramHost diagramHost)
        {
            // The cast throws InvalidCastException if the provider returns a state of another
            // type.
            DiagramHostState diagramHostState = (DiagramHostState)_stateProvider.GetDiagramHostState(diagramHost);
            Mapper<DiagramHostState, ProgramBinaryGenerator> mapper = new Mapper<DiagramHostState, ProgramBinaryGenerator>();
            mapper.Properties.Add("programInfo", ProgramInfo);
            ProgramBinaryGenerator target = this;
            mapper.Map(diagramHostState, ref target);
            // Diagram programs are written in Default mode.
            WriteToFile(filePath, BinGeneratorWriteMode.Default);
        }


        public byte[] WriteToBinaryArray(DiagramHost diagramHost)
        {
            DiagramHostState diagramHostState = (DiagramHostState)_stateProvider.GetDiagramHostState(diagramHost);

            Mapper<DiagramHostState, ProgramBinaryGenerator> mapper = new Mapper<DiagramHostState, ProgramBinaryGenerator>();
            mapper.Properties.Add("programInfo", ProgramInfo);
            ProgramBinaryGenerator target = this;
            mapper.Map(diagramHostState, ref target);

            // A MemoryStream is passed so the shared writer can hand the bytes back. With any
            // other stream it returns null.
            MemoryStream memoryStream = new MemoryStream();
            return WriteToBinaryArray(memoryStream, BinGeneratorWriteMode.Default);
        }

        /// <summary>
        /// Works like the diagram overload but writes in SequenceProgramming mode.
        /// </summary>
        public byte[] WriteToBinaryArray(SequenceHost sequenceHost)
        {
            MemoryStream memoryStream = new MemoryStream();

            SequenceHostState sequenceHostState = _stateProvider.GetSequenceHostState(sequenceHost);
            Mapper<SequenceHostState, ProgramBinaryGenerator> mapper = new Mapper<SequenceHostState, ProgramBinaryGenerator>();
            mapper.Properties.Add("programInfo", ProgramInfo);
            ProgramBinaryGenerator target = this;
            mapper.Map(sequenceHostState, ref target);

            return WriteToBinaryArray(memoryStream, BinGeneratorWriteMode.SequenceProgramming);
        }
        #endregion
        #region Internal methods

        /// <summary>
        /// File.Create replaces any existing file. The shared writer's return value is ignored here
        /// because it is null for a file stream.
        /// </summary>
        private void WriteToFile(string filePath, BinGeneratorWriteMode writeMode)
        {
            using (var fileStream = File.Create(filePath))
            {
                WriteToBinaryArray(fileStream, writeMode);
            }
        }

        /// <summary>
        /// Function that actually creates the binary data and returns it as byte array
        /// </summary>
        /// <returns></returns>
        private byte[] WriteToBinaryArray(Stream stream, BinGeneratorWriteMode writeMode)
        {
            // Stays null unless the target stream is a MemoryStream.
            byte[] returnArray = null;

            List<ushort> lansaraArrayData = null;
            List<ushort> programSectionData = null;
            List<ushort> lansaraDataSectionData = null;
            // Set only for engine major versions above 1. It picks which LANSARA WriteToFile
            // overload runs below.
            bool writeSectionCrcs = false;

            // First pass to get the size of the total binary file
            if (BinaryHelper.GetMajor(ProgramInfo.EngineVersion) <= 1)
            {
                int lansaraArraySize;
                // The LANSARA array is built for the given write mode, and its byte size comes
                // back through the out parameter.
                lansaraArrayData = GetLansaraArrayData(writeMode, out lansaraArraySize);
                // The trailing LANSARA field takes as many bytes as the LANSARA value's type, so its size
                // is read from BitConverter.GetBytes rather than written as a constant.
                SizeInBytes = lansaraArraySize + BitConverter.GetBytes(_lansaraGenerator.Lansara).Count();
            }
            else
            {
                int programSectionSize;
                int lansaraDataBlockSectionSize;
                programSectionData = GetLansaraProgramData(writeMode, out programSectionSize);
                lansaraDataSectionData = GetLansaraDataSectionData(writeMode, out lansaraDataBlockSectionSize);
                // For example, a 300-byte program section, a 50-byte data block and a 4-byte
                // LANSARA value give SizeInBytes 354.
                SizeInBytes = programSectionSize + lansaraDataBlockSectionSize + BitConverter.GetBytes(_lansaraGenerator.Lansara).Count();
                writeSectionCrcs = true;
            }

            // Second pass to create the actual byte array and pass this binary writer around
            BinaryWriter binWriter;
            // A little-endian host gets String32AppendBinaryWriter, and any other host gets
            // LittleEndianBinaryWriter.
            if (BitConverter.IsLittleEndian)
                binWriter = new String32AppendBinaryWriter(stream);
            else
                binWriter = new LittleEndianBinaryWriter(stream);

            using (binWriter)
            {
                // The LANSARA data goes first, ahead of the program info and every section. The
                // sections after it must be written in this order.
                if (writeSectionCrcs)
                    _lansaraGenerator.WriteToFile(binWriter, programSectionData.ToArray(), lansaraDataSectionData.ToArray());
                else
                    _lansaraGenerator.WriteToFile(binWriter, lansaraArrayData.ToArray());

                // Program info follows the LANSARA data directly, so reordering these calls
                // changes the byte layout of the output.
                ProgramInfo.WriteToFile(binWriter);

                // Only the program section receives the write mode. The data, comment and extra
                // sections are written the same way in every mode.
                ProgramSection.WriteToFile(binWriter, writeMode);

                DataSection.WriteToFile(binWriter);

                CommentSection.WriteToFile(binWriter);

                ExtraSection.WriteToFile(binWriter);

                if (stream is MemoryStream memoryStream)
                {
                    // ToArray copies the whole stream content regardless of its position. It runs
                    // inside the using block, before the writer is disposed.
                    returnArray = (byte[])memoryStream.ToArray();
                }
            }

            // Returns the bytes for a memory stream and null for a file stream.
            return returnArray;
        }
        #endregion
    }
}
