using System.Collections.Generic;
using System.IO;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection
{
    /// <summary>
    /// The optional extra section: where each block stands on the diagram, keyed by its execution
    /// id. It begins with the type/size header of every optional section.
    /// </summary>
    public class ExtraSection : BaseContainer
    {
        public List<ExtraBlockData> ExtraBlockDatas { get; private set; } = new List<ExtraBlockData>();

        /// <summary>
        /// Takes the position of every block of the program, those inside sequence states too.
        /// </summary>
        public void ProcessData(ProgramSection.ProgramSection programSection)
        {
            Type = ContainerType.Extra;
            ExtraBlockDatas = new List<ExtraBlockData>();
            var blocks = new List<BlockContainer>(programSection.BlockContainers);
            programSection.SequenceStateContainers.ForEach(s => blocks.AddRange(s.BlockContainers));
            blocks.ForEach(b => ExtraBlockDatas.Add(new ExtraBlockData(b)));
            Size = CalculateSize();
        }

        internal override ushort CalculateSize()
        {
            int size = 1;
            ExtraBlockDatas.ForEach(x => size += x.Size);
            return (ushort)size;
        }

        /// <summary>
        /// Nothing is written when there is no block position to keep.
        /// </summary>
        public override void WriteToFile(BinaryWriter writer)
        {
            if (ExtraBlockDatas.Count == 0)
            {
                return;
            }

            base.WriteToFile(writer);
            ExtraBlockDatas.ForEach(x => x.WriteToFile(writer));
        }

        /// <summary>
        /// The caller has read the header; the records that follow put their positions on the
        /// blocks of the program section.
        /// </summary>
        public void Parse(BinaryReader reader, ProgramSection.ProgramSection programSection, ContainerType type, ushort size)
        {
            Type = type;
            Size = size;
            ExtraBlockDatas = new List<ExtraBlockData>();
            long end = reader.BaseStream.Position + (long)BinaryHelper.Get32BitBlocksInBytes((uint)(size - 1));
            while (reader.BaseStream.Position < end)
            {
                var data = new ExtraBlockData();
                data.Parse(reader, programSection);
                ExtraBlockDatas.Add(data);
            }
        }
    }
}
