using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages;

/// <summary>
/// Has no payload; receiving this message type is the signal.
/// </summary>
public class SaveToFileMessage : BaseDriveConnectionMessage
{
}
