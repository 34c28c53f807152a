/*
 * Two int-backed modes, Default as 0 and SequenceProgramming as 1.
 */
namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.ProgramSection
{
    public enum BinGeneratorWriteMode
    {
        Default,
        SequenceProgramming
    }
}
