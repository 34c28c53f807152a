namespace Dravevio.NextGenAP.Core.Messages.BlockDefinitionFile
{
    /// <summary>
    /// Reply to a block definition file read. Check ErrorCode before using Buffer.
    /// </summary>
    public class BlockDefinitionFileReadMessage : BaseDriveConnectionMessage
    {
        public BlockDefinitionFileReadMessage(int channel, int driveNode, int errorCode, byte[] buffer) : base(channel, driveNode)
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
