/*
 * Fills a data section from a sequence host by passing the base program diagram and then each
 * sequence step's diagram through one shared diagram mapper. Every call writes into the same
 * target, so items pile up in that order. Afterwards it sets Size and passes on the mapper's
 * "DataByAddressDirectory" dictionary under the key "IoToIoIndex".
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Core.Converters;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.UiToBinary.Sequencing
{
    [Export(typeof(IMappingResolver<SequenceHostState, ProgramEntities.DataSection.DataSection>))]
    public class SequenceHostStateToDataSectionMapper : MappingResolver<SequenceHostState, ProgramEntities.DataSection.DataSection>
    {
        public override void Map(SequenceHostState sourceInstance, ref ProgramEntities.DataSection.DataSection targetInstance)
        {
            targetInstance.DataSectionItems = new List<DataSectionItem>();
            var mapper = new Mapper<DiagramHostState, ProgramEntities.DataSection.DataSection>();
            targetInstance.DataSectionItems = new List<DataSectionItem>();

            // map of initial diagram.
            mapper.Map(sourceInstance.BaseProgramStateElement.DiagramHostState as DiagramHostState, ref targetInstance);
            foreach (var sequenceProgramStateElement in sourceInstance.SequenceProgramStateElements)
                mapper.Map(sequenceProgramStateElement.DiagramHostState as DiagramHostState, ref targetInstance);

            // The uint total is cast to ushort, so a total above 65535 wraps.
            targetInstance.Size = (ushort)AmmendDataSectionIndexer(targetInstance);

            var properties = mapper.Properties["DataByAddressDirectory"] as Dictionary<IoState, uint>;
            this.Properties.Add("IoToIoIndex", properties);
        }
        /// <summary>
        /// The sum starts from BinaryHelper.GetNumberOf32BitBlocks applied to the Size already on
        /// the section, then adds every item's Size. If that call gives 2 and the items are 4 and
        /// 8, the result is 14.
        /// </summary>
        private uint AmmendDataSectionIndexer (ProgramEntities.DataSection.DataSection b)
        {
            uint size = (uint)BinaryHelper.GetNumberOf32BitBlocks(b.Size);
            b.DataSectionItems.ForEach(x => size += x.Size);
            return size;
        }
    }
}
