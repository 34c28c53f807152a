/*
 * Message holding just one flag, the new maximized state value.
 */
namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Core.Messages;

    public class IsMaximizedChangedMessage : BaseDriveConnectionMessage
    {
        public bool IsMaximized { get; set; }
    }
}
