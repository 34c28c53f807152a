/*
 * Fills a program binary generator from a diagram host state, one section at a time in a fixed
 * order. The data section is mapped first because its mapper publishes the io address dictionary
 * that the program section mapper needs. After those two sections exist, their sizes go into the
 * program info, and the comment and extra sections are derived from the finished program section.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.UiToBinary.NoSequencing
{
    /// <summary>
    /// Exported under the resolver contract for this source and target pair so that composition can
    /// discover it.
    /// </summary>
    [Export(typeof(IMappingResolver<DiagramHostState, ProgramBinaryGenerator>))]
    public class DiagramHostStateToBinaryMapper : MappingResolver<DiagramHostState, ProgramBinaryGenerator>
    {
        public override void Map(DiagramHostState sourceInstance, ref ProgramBinaryGenerator targetInstance)
        {
            targetInstance.ProgramInfo.ProcessData();

            var dataSectionMapper = new Mapper<DiagramHostState, DataSection>();
            DataSection dataSection = (DataSection)targetInstance.DataSection;
            // The network mappings come from this resolver's own properties and are forwarded to
            // both section mappers.
            this.Properties.TryGetValue("networkMappings", out object networkMappings);
            dataSectionMapper.Properties.Add("networkMappings", networkMappings);
            dataSectionMapper.Map(sourceInstance, ref dataSection);
            // The data section mapper leaves this dictionary under the given key; the as cast
            // yields null if the stored value is not of this type.
            var ioMappings = dataSectionMapper.Properties["DataByAddressDirectory"] as Dictionary<IoState, uint>;

            var programSectionMapper = new Mapper<DiagramHostState, ProgramSection>();
            programSectionMapper.Properties.Add("networkMappings", networkMappings);
            programSectionMapper.Properties.Add("ioMappings", ioMappings);

            ProgramSection programSection = (ProgramSection)targetInstance.ProgramSection;
            programSectionMapper.Map(sourceInstance, ref programSection);

            // Read only after both mappers ran, so the sizes describe the filled sections.
            targetInstance.ProgramInfo.ProgramSectionSize = targetInstance.ProgramSection.Size;
            targetInstance.ProgramInfo.DataSectionSize = targetInstance.DataSection.Size;

            // Comment and extra sections are built from the program section, so this must follow
            // its mapping.
            var commentSectionMapper = new Mapper<ProgramSection, CommentSection>();
            CommentSection commentSection = (CommentSection)targetInstance.CommentSection;
            commentSectionMapper.Map((ProgramSection)targetInstance.ProgramSection, ref commentSection);

            var extraSectionsResolver = new Mapper<ProgramSection, ExtraSection>();
            ExtraSection extraSection = (ExtraSection)targetInstance.ExtraSection;
            extraSectionsResolver.Map((ProgramSection)targetInstance.ProgramSection, ref extraSection);
        }
    }
}
