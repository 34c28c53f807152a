using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message to request an update of the block count indicator
    /// </summary>
    public class UpdateBlockCountIndicatorMessage : BaseDriveConnectionMessage
    {
        public UpdateBlockCountIndicatorMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }

    }
}
