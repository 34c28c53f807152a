/*
 * Fills a comment section by handing the entire program section to the target's ProcessData,
 * exported as the resolver for that pair, the same pair the host state mappers request after the
 * program section is mapped.
 */
using System.ComponentModel.Composition;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.UiToBinary.NoSequencing
{
    [Export(typeof(IMappingResolver<ProgramSection, CommentSection>))]
    public class ProgramSectionToCommentSectionMapper : MappingResolver<ProgramSection, CommentSection>
    {
        public override void Map(ProgramSection sourceInstance, ref CommentSection targetInstance)
        {
            targetInstance.ProcessData(sourceInstance);
        }
    }
}
