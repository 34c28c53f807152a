namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Dravevio.NextGenAP.Core.Messages;

    /// <summary>
    /// A message which is sent when the diagram has been loaded
    /// This will trigger the view to do the last small aligments
    /// </summary>
    public class DiagramLoadFinishedMessage : BaseDriveConnectionMessage
    {
    }
}
