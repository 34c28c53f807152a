using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages;

/// <summary>
/// A message that carries only the name of an input group.
/// </summary>
public class ExpandInputExpanderMessage : BaseDriveConnectionMessage
{
    public string InputGroupName { get; set; }
}
