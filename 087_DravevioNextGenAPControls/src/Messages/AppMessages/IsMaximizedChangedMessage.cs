using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    /// <summary>
    /// Represents a message to report IsMaximized property change
    /// </summary>
    public class IsMaximizedChangedMessage : BaseDriveConnectionMessage
    {
        /// <summary>
        /// Gets or sets a value indicating whether the view is maximized.
        /// </summary>
        public bool IsMaximized { get; set; }
    }
}
