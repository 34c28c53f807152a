using System.ComponentModel.Composition;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ExtraSection;
using Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.Converters.UiToBinary.NoSequencing;

/// <summary>
/// Exported so the composition container can resolve this mapper by its source and target types.
/// </summary>
[Export(typeof(IMappingResolver<ProgramSection, ExtraSection>))]
public class ProgramSectionToExtraSectionMapper : MappingResolver<ProgramSection, ExtraSection>
{
    #region Overrides of MappingResolver<ProgramSection,ExtraSection>

    /// <summary>
    /// Implementation of the conversion logic.
    /// </summary>
    /// <param name="sourceInstance">The instance of the source type.</param>
    /// <param name="targetInstance">The instance of the target type.</param>
    public override void Map(ProgramSection sourceInstance, ref ExtraSection targetInstance)
    {
        // The extra section builds its own content from the program section, so the program
        // section must already hold its block containers and size.
        targetInstance.ProcessData(sourceInstance);
    }

    #endregion
    
}
