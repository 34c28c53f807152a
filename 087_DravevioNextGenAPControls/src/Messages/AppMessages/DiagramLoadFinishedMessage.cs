using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message to request a diagram load finished action
    /// </summary>
    public class DiagramLoadFinishedMessage : BaseDriveConnectionMessage
    {
        public DiagramLoadFinishedMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }

    }
}
