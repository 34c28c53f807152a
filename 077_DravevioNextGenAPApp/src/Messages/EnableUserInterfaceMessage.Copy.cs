/*
 * Carries no data of its own; the message type itself requests enabling the interface.
 */
using Dravevio.NextGenAP.Core.Drive;
using Dravevio.NextGenAP.Core.Messages;
namespace Dravevio.NextGenAP.App.Messages
{
    public class EnableUserInterfaceMessage : BaseDriveConnectionMessage
    {
    }
}
