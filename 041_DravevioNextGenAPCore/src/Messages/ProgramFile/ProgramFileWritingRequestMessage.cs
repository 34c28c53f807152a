namespace Dravevio.NextGenAP.Core.Messages.ProgramFile
{
    /// <summary>
    /// Carries the file bytes to write to the drive as ProgramFileId on DriveId.
    /// </summary>
    public class ProgramFileWritingRequestMessage : BaseDriveConnectionMessage
    {
        public ProgramFileWritingRequestMessage(int channel, int driveNode, string driveId, string apFileId, byte[] data) : base(channel, driveNode)
        {
            DriveId = driveId;
            ApFileId = apFileId;
            Data = data;
        }

        /// <summary>
        /// Drive id
        /// </summary>
        public string DriveId;

        /// <summary>
        /// The program file id
        /// </summary>
        public string ApFileId;

        /// <summary>
        /// The data from file
        /// </summary>
        public byte[] Data;
    }
}
