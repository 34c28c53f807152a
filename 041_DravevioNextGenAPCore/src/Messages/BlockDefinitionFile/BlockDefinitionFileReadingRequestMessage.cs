/*
 * Holds a request to read a block definition file on one channel and node, with the drive id and
 * block file id as strings.
 */
namespace Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile
{
    public class BlockDefinitionFileReadingRequestMessage : BaseDriveConnectionMessage
    {
        public BlockDefinitionFileReadingRequestMessage(int channel, int driveNode, string driveId, string apBlockFileId) : base(channel, driveNode)
        {
            // Both strings are stored as given, with no null or empty check.
            DriveId = driveId;
            ApBlockFileId = apBlockFileId;
        }

        /// <summary>
        /// Drive id
        /// </summary>
        public string DriveId;

        /// <summary>
        /// The program file id
        /// </summary>
        public string ApBlockFileId;
    }
}
