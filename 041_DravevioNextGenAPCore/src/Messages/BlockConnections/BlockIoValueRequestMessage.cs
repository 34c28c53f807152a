/*
 * Carries a block I/O value request for one drive channel and node, naming a pin type and block
 * ids. BlockIoValueResultMessage derives from it, so results repeat these fields.
 */
namespace Dravevio.NextGenAP.Core.Messages.BlockConnections
{
    public class BlockIoValueRequestMessage : BaseDriveConnectionMessage
    {
        public BlockIoValueRequestMessage(int channel, int driveNode, uint pinType, uint[] blockIds) : base(channel, driveNode)
        {
            PinType = pinType;
            // The array is kept by reference, not copied.
            BlockIds = blockIds;
        }

        /// <summary>
        /// Block ids
        /// </summary>
        public uint[] BlockIds;

        /// <summary>
        /// The pin type
        /// </summary>
        public uint PinType;
    }
}
