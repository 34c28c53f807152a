using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message for sending path calculation failure alerts
    /// </summary>
    public class PathCalculationFailedMessage : BaseDriveConnectionMessage
    {
    }
}
