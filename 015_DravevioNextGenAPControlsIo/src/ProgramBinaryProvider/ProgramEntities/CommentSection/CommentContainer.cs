/*
 * Builds, writes and reads back the comment container. ProcessData makes one Comment per input
 * item and per diagram output item of each block, in block order, then one per sequence state, and
 * fixes Size. WriteToFile writes the base header, Version, Format and every comment in list order.
 * Parse expects Type and Size to be set already and the header to be consumed; it reads Version
 * and Format, then reads comments until the bytes implied by Size are used up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection
{
    public class CommentContainer : BaseContainer
    {
        public uint Version { get; private set; }
        public uint Format { get; private set; }
        public List<Comment> Comments { get; private set; }

        public void ProcessData(IEnumerable<BlockContainer> blocks, List<SequenceStateContainer> states)
        {
            Type = ContainerType.Comments;
            Comments = new List<Comment>();
            foreach(var blockContainer in blocks)
            {
                foreach(var inputItem in blockContainer.InputItems)
                {
                    var comment = new Comment();
                    comment.ProcessData(blockContainer, inputItem);
                    Comments.Add(comment);
                }

                foreach (var diagramOutputItem in blockContainer.DiagramOutputItems)
                {
                    var comment = new Comment();
                    comment.ProcessData(blockContainer, diagramOutputItem);
                    Comments.Add(comment);
                }
            }

            foreach (var sequenceCont in states)
            {
                var comment = new Comment();
                comment.ProcessData(sequenceCont);
                Comments.Add(comment);
            }

            Size = CalculateSize();
        }

        internal override ushort CalculateSize()
        {
            // Size is counted in 32-bit words: the base header, plus the words for Version and
            // Format, plus the sizes of all comments. Each cast to ushort truncates, so a total
            // above 65535 wraps.
            return (ushort)((ushort)((ushort)(base.CalculateSize() + (ushort)BinaryHelper.GetNumberOf32BitBlocks(Version)) + (ushort)BinaryHelper.GetNumberOf32BitBlocks(Format)) + (ushort)Comments.Sum(x => (long)x.CalculateSize()));
        }

        public override void WriteToFile(BinaryWriter writer)
        {
            base.WriteToFile(writer);
            writer.Write(Version);
            writer.Write(Format);
            foreach(var comment in Comments)
            {
                comment.WriteToFile(writer);
            }

        }

        public override void Parse(BinaryReader reader)
        {
            Comments = new List<Comment>();
            // parse block header
            Version = reader.ReadUInt32();
            Format = reader.ReadUInt32();
            // parse sub data
            var subDataSizeInBytes = BinaryHelper.Get32BitBlocksInBytes(Size - BinaryHelper.GetNumberOf32BitBlocks(Size) - BinaryHelper.GetNumberOf32BitBlocks((uint)Type) - BinaryHelper.GetNumberOf32BitBlocks(Version) - BinaryHelper.GetNumberOf32BitBlocks(Format));
            var readPosition = reader.BaseStream.Position;
            // Comments are read until the stream reaches the end of the comment data. If nothing
            // is left after the header, the list stays empty.
            while (reader.BaseStream.Position < readPosition + subDataSizeInBytes)
            {
                var comment = new Comment();
                comment.Parse(reader);
                Comments.Add(comment);
            }
        }
    }
}
