/*
 * Bundles settings for a parameter selection window on one drive: whether bits are shown, whether
 * filtering is on, a Type, and the current address.
 */
namespace Dravevio.NextGenAP.Core.Messages.Parameters;

using System;

public class ParameterSelectionWindowRequestMessage : BaseDriveConnectionMessage
{
    public ParameterSelectionWindowRequestMessage(int channel, int driveNode, bool bitVisible, bool isFilteringOn, Type type, string currentAddress) : base(channel, driveNode)
    {
        BitVisible = bitVisible;
        IsFilteringOn = isFilteringOn;
        Type = type;
        CurrentAddress = currentAddress;
    }

    public bool BitVisible { get; set; }

    public bool IsFilteringOn { get; set; }
    
    /// <summary>
    /// This is System.Type, not the DriveParameterType enum used by DriveParameterSelectedMessage.
    /// </summary>
    public Type Type { get; set; }
    
    public string CurrentAddress { get; set; }
}
