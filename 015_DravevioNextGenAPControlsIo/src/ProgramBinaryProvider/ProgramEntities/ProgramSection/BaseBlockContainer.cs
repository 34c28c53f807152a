/*
 * Reads one container header and dispatches on its type: a Sequence body goes to a new
 * SequenceStateContainer and a Block body goes to a new BlockContainer, each appended to the
 * caller's list.
 */
using System.Collections.Generic;
using System.IO;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection
{
    public class BaseBlockContainer : BaseContainer
    {
        public void Parse(BinaryReader reader, ProgramInfo programInfoContainer, List<SequenceStateContainer> sequenceStateContainers, List<BlockContainer> blockContainers)
        {
            base.Parse(reader);

            // The header's Size and Type are copied onto the new container before its Parse runs.
            // For any other type, only the header is consumed and no list changes.
            if (Type == ContainerType.Sequence)
            {
                SequenceStateContainer container = new SequenceStateContainer();
                container.Size = Size;
                container.Type = Type;
                container.Parse(reader);
                sequenceStateContainers.Add(container);
            }
            else if (Type == ContainerType.Block)
            {
                BlockContainer container = new BlockContainer();
                container.Size = Size;
                container.Type = Type;
                container.Parse(reader);
                blockContainers.Add(container);
            }
        }
    }
}
