/*
 * Carries no data of its own; the message type is the signal.
 */
using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages;

public class DisableUserInterfaceMessage : BaseDriveConnectionMessage
{
}
