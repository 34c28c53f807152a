namespace Dravevio.NextGenAP.Core.Messages.BlockConnections;

using System.Collections.Generic;

/// <summary>
/// Reply to a pin value request. It repeats the request fields so the receiver can match the reply
/// to what it asked.
/// </summary>
public class BlockIoValueResultMessage : BlockIoValueRequestMessage
{
    /// <summary>
    /// The result with pin closed information
    /// </summary>
    public Dictionary<uint, List<double?>> Pins { get; private set; }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="driveNode"></param>
    /// <param name="result"></param>
    public BlockIoValueResultMessage(int channel, int driveNode, uint pinType, uint[] blockIds, Dictionary<uint, List<double?>> result) : base(channel, driveNode, pinType, blockIds)
    {
        // Keyed by block id. A null entry in a value list stands for a pin with no value.
        Pins = result;
    }
}
