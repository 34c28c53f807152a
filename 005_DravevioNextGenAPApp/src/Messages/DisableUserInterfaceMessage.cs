/*
 * Carries a channel and drive node identifying a drive connection, signalling that the user
 * interface should be disabled.
 */
using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages
{
    public class DisableUserInterfaceMessage : BaseDriveConnectionMessage
    {
        public DisableUserInterfaceMessage(int channel, int driveNode) : base(channel, driveNode)
        {
        }
    }
}
