/*
 * Holds one program section: a list of signal function block containers, a list of sequence state
 * containers, and the section length in Size. WriteToFile emits these lists in an order picked by
 * the write mode. Parse fills both lists from a reader until Size, turned into bytes by
 * Get32BitBlocksInBytes, has been consumed. Because Size bounds that loop, it must be set before
 * Parse is called.
 */
namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection
{
    using System.Collections.Generic;
    using System.IO;
    using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;

    /// <summary>
    /// Program section.
    /// </summary>
    public class ProgramSection
    {
        public ushort Size { get; internal set; }

        public List<SequenceStateContainer> SequenceStateContainers { get; private set; }

        public List<BlockContainer> BlockContainers { get; private set; }

        public ProgramSection()
        {
            this.SequenceStateContainers = new List<SequenceStateContainer>();
            this.BlockContainers = new List<BlockContainer>();
        }

        /// <summary>
        /// Block containers come before state containers in both handled modes. Any write mode
        /// other than Default and SequenceProgramming writes nothing.
        /// </summary>
        public void WriteToFile(BinaryWriter writer, BinGeneratorWriteMode writeMode)
        {
            // Diagram programs (Default) write their blocks; sequence programs also their states.
            if (writeMode == BinGeneratorWriteMode.Default)
            {
                // Write out actual signal function blocks
                foreach (BlockContainer blockContainer in this.BlockContainers)
                {
                    blockContainer.WriteToFile(writer);
                }
            }
            else if (writeMode == BinGeneratorWriteMode.SequenceProgramming)
            {
                // Write out block containers
                foreach (BlockContainer blockContainer in this.BlockContainers)
                {
                    blockContainer.WriteToFile(writer);
                }

                // Write out state functions
                foreach (SequenceStateContainer sequenceStateContainer in this.SequenceStateContainers)
                {
                    sequenceStateContainer.WriteToFile(writer);
                }
            }
        }

        public void Parse(BinaryReader reader, ProgramInfo programInfo)
        {
            // The start position is recorded so the loop stops at the section end, which is start
            // plus Size in bytes. Each pass must move the stream forward, or the loop does not
            // end.
            long startPosition = reader.BaseStream.Position;
            while (reader.BaseStream.Position < startPosition + BinaryHelper.Get32BitBlocksInBytes(this.Size))
            {
                // The container made on each pass is not kept. What it parses outlives the loop
                // only through the two lists passed to it.
                BaseBlockContainer baseBlockContainer = new BaseBlockContainer();
                baseBlockContainer.Parse(reader, programInfo, this.SequenceStateContainers, this.BlockContainers);
            }
        }
    }
}
