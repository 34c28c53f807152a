using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages;

/// <summary>
/// A message that carries only the name of an output group.
/// </summary>
public class ExpandOutputExpanderMessage : BaseDriveConnectionMessage
{
    public string OutputGroupName { get; set; }
}
