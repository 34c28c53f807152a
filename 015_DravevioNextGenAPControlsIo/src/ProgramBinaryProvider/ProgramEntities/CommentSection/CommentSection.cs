/*
 * Gathers the blocks of a program section, top-level blocks first and then those of each sequence
 * state in order, and passes them with the sequence states to a new CommentContainer. It also
 * writes that container, or parses one whose header the caller has already read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection
{
    public class CommentSection
    {
        public CommentContainer CommentContainer { get; private set; }

        public void ProcessData(ProgramSection.ProgramSection programSection)
        {
            this.CommentContainer = new CommentContainer();
            var blocks = new List<BlockContainer>();
            // Generate comments for all Blocks on the same level of the Program        
            blocks.AddRange(programSection.BlockContainers);

            // Generate comments for all SequenceState                  
            foreach(var sequenceContainer in programSection.SequenceStateContainers)
            {
                // Comments for the Sequence Block on the same level as the Program
                blocks.AddRange(sequenceContainer.BlockContainers);
            }

            this.CommentContainer.ProcessData(blocks, programSection.SequenceStateContainers);                            
        }

        public void WriteToFile(BinaryWriter writer)
        {
            // If neither ProcessData nor Parse has run, there is no container and nothing is
            // written.
            if(this.CommentContainer != null)
            {
                this.CommentContainer.WriteToFile(writer);
            }
        }

        public void Parse(BinaryReader reader, ContainerType type, ushort size)
        {
            // Type and Size come from the header that the caller read. They must be set before
            // Parse, which uses Size to find where the comments end.
            this.CommentContainer = new CommentContainer
            {
                Type = type,
                Size = size
            };

            this.CommentContainer.Parse(reader);
        }
    }
}
