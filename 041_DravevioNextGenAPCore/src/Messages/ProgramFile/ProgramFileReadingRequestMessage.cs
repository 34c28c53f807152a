/*
 * Holds a request to read a program file on one channel and node, identified by drive id and file
 * id strings.
 */
namespace Dravevio.NextGenAP.Core.Messages.ProgramFile
{
    public class ProgramFileReadingRequestMessage : BaseDriveConnectionMessage
    {
        public ProgramFileReadingRequestMessage(int channel, int driveNode, string driveId, string apFileId) : base(channel, driveNode)
        {
            DriveId = driveId;
            // ApFileId plays the role ApBlockFileId plays in the block definition file request.
            ApFileId = apFileId;
        }

        /// <summary>
        /// Drive id
        /// </summary>
        public string DriveId;

        /// <summary>
        /// The program file id
        /// </summary>
        public string ApFileId;
    }
}
