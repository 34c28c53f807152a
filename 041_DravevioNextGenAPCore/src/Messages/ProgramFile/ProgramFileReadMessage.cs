namespace Dravevio.NextGenAP.Core.Messages.ProgramFile
{
    /// <summary>
    /// Reply to a program file read. Check ErrorCode before using Buffer.
    /// </summary>
    public class ProgramFileReadMessage : BaseDriveConnectionMessage
    {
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
