/*
 * Carries only an error code for one channel and node, with no data buffer, unlike
 * ProgramFileReadMessage.
 */
namespace Dravevio.NextGenAP.Core.Messages.ProgramFile
{
    public class ProgramFileWrittenMessage : BaseDriveConnectionMessage
    {
        public ProgramFileWrittenMessage(int channel, int driveNode, int errorCode) : base(channel, driveNode)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// The occurred error code
        /// </summary>
        public int ErrorCode;
    }
}
