/*
 * Uint-backed container kinds, numbered 0 to 4 in declaration order.
 */
namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities
{
    public enum ContainerType : uint
    {
        ProgramInfo,
        Sequence,
        Block,
        Comments,
        Extra
    }
}
