/*
 * Builds the program section from a sequence host, using an "ioMappings" dictionary that must
 * already be in this resolver's Properties. The base diagram goes through a diagram mapper that is
 * handed those mappings. Each sequence step instead becomes its own SequenceStateContainer, which
 * is appended in step order. Size is then set from the sizes of all block and sequence containers.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Core.Converters;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.UiToBinary.Sequencing
{
    [Export(typeof(IMappingResolver<SequenceHostState, ProgramEntities.ProgramSection.ProgramSection>))]
    public class SequenceHostStateToProgramSectionMapper : MappingResolver<SequenceHostState, ProgramEntities.ProgramSection.ProgramSection>
    {
        public override void Map(SequenceHostState sourceInstance, ref ProgramSection targetInstance)
        {
            // The as cast gives null if the entry is not a Dictionary<IoState, uint>, and that
            // null is then passed on to both the diagram mapper and every container.
            var properties = this.Properties["ioMappings"] as Dictionary<IoState, uint>;

            // map of initial diagram.
            (new Mapper<DiagramHostState, ProgramEntities.ProgramSection.ProgramSection>()
                { Properties = { { "ioMappings", properties } } }).Map(sourceInstance.BaseProgramStateElement.DiagramHostState as DiagramHostState, ref targetInstance);

            
            foreach (var sequenceProgramStateElementState in sourceInstance.SequenceProgramStateElements)
            {
                var container = new SequenceStateContainer();
                // Each step's container processes its own data with the same io mappings, instead
                // of the step's diagram going through the diagram mapper.
                container.ProcessData(sequenceProgramStateElementState, properties);
                targetInstance.SequenceStateContainers.Add(container);
            }

            targetInstance.Size = (ushort)ProgramSectionLength(targetInstance);
        }
        /// <summary>
        /// Each container Size is cast to ushort before it is added, and the total is cast again at
        /// the assignment above. Two blocks of 10 and 20 plus one sequence container of 6 give 36.
        /// </summary>
        private uint ProgramSectionLength(ProgramSection b)
        {
            uint length = 0;
            foreach (var i in b.BlockContainers)
                length += (ushort)i.Size;
            foreach (var i in b.SequenceStateContainers)
                length += (ushort)i.Size;
            return length;
        }
    }
}
