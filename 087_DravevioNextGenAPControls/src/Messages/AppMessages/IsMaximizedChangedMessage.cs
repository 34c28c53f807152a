using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message to report IsMaximized property change
    /// </summary>
    public class IsMaximizedChangedMessage : BaseDriveConnectionMessage
    {
        public IsMaximizedChangedMessage(int channel, int driveNode, bool isMaximized) : base(channel, driveNode)
        {
            IsMaximized = isMaximized;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the view is maximized.
        /// </summary>
        public bool IsMaximized { get; set; }
    }
}
