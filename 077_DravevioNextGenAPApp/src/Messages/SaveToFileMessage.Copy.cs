/*
 * Carries no data of its own; the message type itself signals a save.
 */
using Dravevio.NextGenAP.Core.Drive;
using Dravevio.NextGenAP.Core.Messages;
namespace Dravevio.NextGenAP.App.Messages
{
    public class SaveToFileMessage : BaseDriveConnectionMessage
    {
    }
}
