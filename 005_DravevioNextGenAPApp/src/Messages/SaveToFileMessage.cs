/*
 * Carries only the channel and drive node of the connection whose data should be saved to a file.
 */
using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages
{
    public class SaveToFileMessage : BaseDriveConnectionMessage
    {
        public SaveToFileMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }
}
