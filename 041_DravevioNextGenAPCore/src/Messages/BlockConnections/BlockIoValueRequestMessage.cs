namespace Dravevio.NextGenAP.Core.Messages.BlockConnections
{
    /// <summary>
    /// Asks for the pin values of the listed blocks, limited to one pin type.
    /// </summary>
    public class BlockIoValueRequestMessage : BaseDriveConnectionMessage
    {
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
