using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.UiToBinary.NoSequencing;

[Export(typeof(IMappingResolver<DiagramHostState, ProgramSection>))]
public class DiagramHostStateToProgramSectionMapper : MappingResolver<DiagramHostState, ProgramSection>
{
    /// <summary>
    /// Key of the mapper property holding the IO sequence numbers.
    /// </summary>
    private const string SequencePropertyKey = "ioMappings";

    #region Overrides of MappingResolver<DiagramHostState,ProgramSection>

    /// <summary>
    /// Implementation of the conversion logic.
    /// </summary>
    /// <param name="sourceInstance">The instance of the source type.</param>
    /// <param name="targetInstance">The instance of the target type.</param>
    public override void Map(DiagramHostState sourceInstance, ref ProgramSection targetInstance)
    {
        // The sequence numbers must be supplied in the mapper properties under this key before
        // mapping; a missing key throws, and a value of another type gives null.
        var sequence = ((Dictionary<string, object>)Properties)[SequencePropertyKey] as Dictionary<IoState, uint>;
        // Collected once for the whole diagram so every block container sees the same input
        // connections.
        var connectionsToInputs = MapperHelper.CollectConnectionsToInputs(sourceInstance);

        foreach (var block in sourceInstance.Blocks)
        {
            // Each diagram block gets its own container, in the order the blocks are listed.
            var blockContainer = new BlockContainer();
            blockContainer.ProcessData(block, connectionsToInputs, sequence);
            targetInstance.BlockContainers.Add(blockContainer);
        }

        // The sum is truncated to 16 bits by the cast, so a total above 65535 wraps instead of
        // failing.
        targetInstance.Size = (ushort)CalculateBlockContainersSize(targetInstance);
    }

    #endregion

    /// <summary>
    /// Calculates the  blocks size.
    /// </summary>
    /// <param name="matrixBlockSection">The program section holding the block containers.</param>
    /// <returns>The summed size of all block containers.</returns>
    private uint CalculateBlockContainersSize(ProgramSection matrixBlockSection)
    {
        // Starts at zero, so a diagram with no blocks yields a size of zero.
        uint size = default;

        foreach (var blockContainer in matrixBlockSection.BlockContainers)
        {
            size += blockContainer.Size;
        }

        return size;
    }
}
