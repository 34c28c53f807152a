/*
 * Fills a program binary generator from a sequence host state in the same fixed order as the
 * diagram variant. The data section is mapped first, and its mapper publishes the io index
 * dictionary that the program section mapper receives along with the network mappings. Once both
 * sections are filled, their sizes are copied into the program info, and the comment and extra
 * sections are derived from the finished program section.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.UiToBinary.Sequencing
{
    /// <summary>
    /// Exported under the resolver contract for the sequence host state and generator pair.
    /// </summary>
    [Export(typeof(IMappingResolver<SequenceHostState, ProgramBinaryGenerator>))]
    public class SequenceHostStateToBinaryMapper : MappingResolver<SequenceHostState, ProgramBinaryGenerator>
    {
        public override void Map(SequenceHostState sourceInstance, ref ProgramBinaryGenerator targetInstance)
        {
            targetInstance.ProgramInfo.ProcessData();

            var dataSectionMapper = new Mapper<SequenceHostState, DataSection>();
            DataSection dataSection = (DataSection)targetInstance.DataSection;
            // Network mappings are read from this resolver's properties and passed unchanged to
            // both section mappers.
            this.Properties.TryGetValue("networkMappings", out object networkMappings);
            dataSectionMapper.Properties.Add("networkMappings", networkMappings);
            dataSectionMapper.Map(sourceInstance, ref dataSection);
            // This reads the key IoToIoIndex, not the address key the diagram variant uses; the as
            // cast gives null if the value has another type.
            var ioMappings = dataSectionMapper.Properties["IoToIoIndex"] as Dictionary<IoState, uint>;

            var programSectionMapper = new Mapper<SequenceHostState, ProgramSection>();
            programSectionMapper.Properties.Add("networkMappings", networkMappings);
            programSectionMapper.Properties.Add("ioMappings", ioMappings);

            ProgramSection programSection = (ProgramSection)targetInstance.ProgramSection;
            programSectionMapper.Map(sourceInstance, ref programSection);

            // Sizes are copied only after both sections have been mapped, so they reflect the
            // final contents.
            targetInstance.ProgramInfo.ProgramSectionSize = targetInstance.ProgramSection.Size;
            targetInstance.ProgramInfo.DataSectionSize = targetInstance.DataSection.Size;

            // Comment and extra sections depend on the completed program section and so come last.
            var commentSectionMapper = new Mapper<ProgramSection, CommentSection>();
            CommentSection commentSection = (CommentSection)targetInstance.CommentSection;
            commentSectionMapper.Map((ProgramSection)targetInstance.ProgramSection, ref commentSection);

            var extraSectionsResolver = new Mapper<ProgramSection, ExtraSection>();
            ExtraSection extraSection = (ExtraSection)targetInstance.ExtraSection;
            extraSectionsResolver.Map((ProgramSection)targetInstance.ProgramSection, ref extraSection);
        }
    }
}
