/*
 * Ushort-backed codes 0 to 3 telling what a comment is associated with.
 */
namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.CommentSection
{
    public enum CommentAssociationType : ushort
    {
        General,
        Sequence,
        Block,
        Pin
    }
}
