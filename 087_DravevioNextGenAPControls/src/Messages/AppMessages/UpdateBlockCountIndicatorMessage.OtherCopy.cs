namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Dravevio.NextGenAP.Core.Messages;

    /// <summary>
    /// Message for updating block count indicator
    /// </summary>
    public class UpdateBlockCountIndicatorMessage : BaseDriveConnectionMessage
    {
    }
}
