/*
 * Identifies a drive by its channel and its node, both ints.
 */
namespace Core.Tasks
{
    public interface IDriveId
    {
        int DriveChannel { get; }
        int DriveNode { get; }
    }
}
