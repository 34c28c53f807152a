/*
 * Payload-free message; its type alone signals the event to subscribers.
 */
namespace Dravevio.NextGenAP.Controls.Messages.AppMessages
{
    using Core.Messages;

    public class DiagramLoadFinishedMessage : BaseDriveConnectionMessage
    {
    }
}
