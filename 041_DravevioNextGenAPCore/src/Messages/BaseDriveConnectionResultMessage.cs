namespace Dravevio.NextGenAP.Core.Messages;

using System.Collections.Generic;

/// <summary>
/// Base for messages that carry a list of ushort values back from a drive, along with the channel
/// and drive node they came from.
/// </summary>
public abstract class BaseDriveConnectionResultMessage : BaseDriveConnectionMessage
{
    /// <summary>
    /// Result list of pasuvls
    /// </summary>
    public List<ushort> Result;

    /// <summary>
    /// Common constructor
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="driveNode"></param>
    /// <param name="result"></param>
    protected BaseDriveConnectionResultMessage(int channel, int driveNode, List<ushort> result)
        : base(channel, driveNode)
    {
        // The list reference is stored as given, so later changes by the sender are visible to
        // every receiver.
        this.Result = result;
    }
}
