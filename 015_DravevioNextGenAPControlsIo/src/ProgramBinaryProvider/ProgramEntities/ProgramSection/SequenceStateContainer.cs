/*
 * Models one state of a sequence program as a container that owns its own block containers.
 * ProcessData builds it from a sequence state element, making a BlockContainer for each block in
 * the state's diagram and then computing Size from the header fields plus the blocks' sizes.
 * WriteToFile emits the base header, the state number paired with a reserved field, and then each
 * block. Parse reads the same layout back and stops at the first header that is not a block. Parse
 * needs Type and Size set on the instance before it runs.
 */
namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters;
    using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;

    /// <summary>
    /// Sequence state container.
    /// </summary>
    public class SequenceStateContainer : BaseBlockContainer
    {
        /// <summary>
        /// Filled from the element's Order by a ushort cast, so values above 65535 wrap.
        /// </summary>
        public ushort StateNum { get; private set; }

        /// <summary>
        /// Only Parse assigns this, so a container built by ProcessData writes zero here.
        /// </summary>
        public ushort Reserved1 { get; private set; }

        public List<BlockContainer> BlockContainers { get; private set; }

        public string StateName { get; private set; }

        /// <summary>
        /// Processes the data.
        /// </summary>
        /// <param name="sequenceStateElementState">Sequence state element state.</param>
        /// <param name="dataSectionItemIds">Data section item identifiers.</param>
        public void ProcessData(SequenceStateElementState sequenceStateElementState, Dictionary<IoState, uint> dataSectionItemIds)
        {
            this.Type = ContainerType.Sequence;
            this.StateNum = (ushort)sequenceStateElementState.Order;

            // Computed once and shared by every block of this state.
            IDictionary<IoPlaceholderState, BlockState> inputConnections = MapperHelper.CollectConnectionsToInputs(sequenceStateElementState);

            this.BlockContainers = new List<BlockContainer>();
            foreach (BlockState blockState in sequenceStateElementState.DiagramHostState.Blocks)
            {
                BlockContainer blockContainer = new BlockContainer();
                blockContainer.ProcessData(blockState, inputConnections, dataSectionItemIds);
                this.BlockContainers.Add(blockContainer);
            }

            // This must come after the block loop, because GetSize sums the blocks' Size values.
            // The uint result is cast to ushort, so totals above 65535 wrap.
            this.Size = (ushort)this.GetSize();
            this.StateName = sequenceStateElementState.DisplayName;
        }

        private uint GetSize()
        {
            // A float total lets fractional counts from the header fields add up. The final cast
            // to uint drops any remaining fraction, so 7.5 becomes 7.
            float retval = 0;
            retval += BinaryHelper.GetNumberOf32BitBlocks((ushort)this.Type);
            // This reads this.Size, which here still holds whatever value it had before
            // ProcessData assigns it.
            retval += BinaryHelper.GetNumberOf32BitBlocks(this.Size);
            retval += BinaryHelper.GetNumberOf32BitBlocks(this.StateNum);
            retval += BinaryHelper.GetNumberOf32BitBlocks(this.Reserved1);
            foreach (BlockContainer bloc in this.BlockContainers)
            {
                retval += bloc.Size;
            }
            return (uint)retval;
        }

        public void WriteToFile(BinaryWriter writer)
        {
            base.WriteToFile(writer);

            // StateNum and Reserved1 fill one 4-byte word, and the order of the two halves follows
            // host byte order. Parse applies the same rule, so each value lands back in its own
            // property.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write(this.StateNum);
                writer.Write(this.Reserved1);
            }
            else
            {
                writer.Write(this.Reserved1);
                writer.Write(this.StateNum);
            }

            foreach (BlockContainer blockContainer in this.BlockContainers)
            {
                blockContainer.WriteToFile(writer);
            }
        }

        /// <summary>
        /// Type and Size must already be set, since only the fields after them are read here.
        /// </summary>
        public void Parse(BinaryReader reader)
        {
            if (BitConverter.IsLittleEndian)
            {
                this.StateNum = reader.ReadUInt16();
                this.Reserved1 = reader.ReadUInt16();
            }
            else
            {
                this.Reserved1 = reader.ReadUInt16();
                this.StateNum = reader.ReadUInt16();
            }

            this.BlockContainers = new List<BlockContainer>();
            long startPosition = reader.BaseStream.Position;
            // This is the body length in 32-bit blocks: Size minus the four header fields. For
            // example, with Size 10 and header fields counting 2 blocks, 8 blocks of block
            // containers follow.
            float parsedDataSize = this.Size - BinaryHelper.GetNumberOf32BitBlocks((ushort)this.Type) - BinaryHelper.GetNumberOf32BitBlocks(this.Size) -
                                   BinaryHelper.GetNumberOf32BitBlocks(this.StateNum) - BinaryHelper.GetNumberOf32BitBlocks(this.Reserved1);
            // The loop ends when the body is used up, or earlier at a non-block header.
            while (reader.BaseStream.Position < startPosition + BinaryHelper.Get32BitBlocksInBytes(parsedDataSize))
            {
                ContainerType containerType;
                ushort containerSize;
                // Each inner header is a type and a size in one 4-byte word, ordered by host byte
                // order as for StateNum.
                if (BitConverter.IsLittleEndian)
                {
                    containerType = (ContainerType)reader.ReadUInt16();
                    containerSize = reader.ReadUInt16();
                }
                else
                {
                    containerSize = reader.ReadUInt16();
                    containerType = (ContainerType)reader.ReadUInt16();
                }

                // A non-block header ends this state; its 4 bytes have already been read and are
                // rewound so the caller reads that header again.
                if (containerType != ContainerType.Block)
                {
                    reader.BaseStream.Seek(-4, SeekOrigin.Current);
                    return;
                }

                // The header already read is handed over through Type and Size before the block
                // body is parsed.
                BlockContainer blockContainer = new BlockContainer();
                blockContainer.Type = containerType;
                blockContainer.Size = containerSize;
                blockContainer.Parse(reader);
                this.BlockContainers.Add(blockContainer);
            }
        }
    }
}
