namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Dravevio.NextGenAP.Core.Messages;

    /// <summary>
    /// Is sent when the programmed path calculation failed
    /// </summary>
    public class PathCalculationFailedMessage : BaseDriveConnectionMessage
    {
    }
}
