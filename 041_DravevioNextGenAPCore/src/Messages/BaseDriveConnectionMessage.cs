namespace Dravevio.NextGenAP.Core.Messages
{
    /// <summary>
    /// Root of every message tied to one drive. Receivers use the channel and drive node pair to
    /// tell drives apart.
    /// </summary>
    public abstract class BaseDriveConnectionMessage
    {
        /// <summary>
        /// Common constructor
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="driveNode"></param>
        protected BaseDriveConnectionMessage(int channel, int driveNode)
        {
            // Both fields are public and writable, so a receiver can change them after
            // construction.
            DriveNode = driveNode;
            Channel = channel;
        }

        /// <summary>
        /// The occurred channel
        /// </summary>
        public int Channel;

        /// <summary>
        /// The occurred drive node
        /// </summary>
        public int DriveNode;
    }
}
