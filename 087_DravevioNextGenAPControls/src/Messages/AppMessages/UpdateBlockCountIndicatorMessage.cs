using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message to request an update of the block count indicator
    /// </summary>
    public class UpdateBlockCountIndicatorMessage : BaseDriveConnectionMessage
    {
    }
}
