namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Dravevio.NextGenAP.Core.Messages;

    /// <summary>
    /// A message which is sent when the diagram has been maximized and un maximized
    /// </summary>
    public class IsMaximizedChangedMessage : BaseDriveConnectionMessage
    {
        /// <summary>
        /// Gets or sets a value indicating whether the diagram is maximized
        /// </summary>
        public bool IsMaximized { get; set; }
    }
}
