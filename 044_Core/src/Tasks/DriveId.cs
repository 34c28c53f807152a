/*
 * Immutable pair of a drive channel and a drive node, set once in the constructor and exposed
 * read-only through the IDriveId properties.
 */
namespace Core.Tasks
{
    public class DriveId : IDriveId
    {
        private readonly int driveChannel;

        private readonly int driveNode;

        public DriveId(int driveChannel, int driveNode)
        {
            this.driveChannel = driveChannel;
            this.driveNode = driveNode;
        }

        public int DriveChannel
        {
            get { return driveChannel; }
        }

        public int DriveNode
        {
            get { return driveNode; }
        }
    }
}
