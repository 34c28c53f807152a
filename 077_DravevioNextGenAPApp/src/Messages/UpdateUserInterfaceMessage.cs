using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages;

/// <summary>
/// A message that carries one flag for edit or demo mode.
/// </summary>
public class UpdateUserInterfaceMessage : BaseDriveConnectionMessage
{
    public bool IsEditOrDemoMode { get; set; }
}
