namespace Dravevio.NextGenAP.Core.Messages.Parameters;

using System;

/// <summary>
/// Asks for the parameter selection window to be opened with these display options.
/// </summary>
public class ParameterSelectionWindowRequestMessage : BaseDriveConnectionMessage
{
    public bool BitVisible { get; set; }

    public bool IsFilteringOn { get; set; }
    
    public Type Type { get; set; }
    
    public string CurrentAddress { get; set; }
}
