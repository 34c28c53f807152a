namespace Dravevio.NextGenAP.Core.Messages.ProgramFile
{
    /// <summary>
    /// Reply to a program file read. Check ErrorCode before using Buffer.
    /// </summary>
    public class ProgramFileReadMessage : BaseDriveConnectionMessage
    {
        public ProgramFileReadMessage(int channel, int driveNode, int errorCode, byte[] buffer) : base(channel, driveNode)
        {
            ErrorCode = errorCode;
            Buffer = buffer;
        }

        /// <summary>
        /// The occurred error code
        /// </summary>
        public int ErrorCode;

        /// <summary>
        /// The read buffer
        /// </summary>
        public byte[] Buffer;
    }
}
