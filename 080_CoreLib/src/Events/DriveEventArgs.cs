namespace Core.Lib.Events
{
    using System;

    /// <summary>
    /// Event arguments that indicate a drive has been described.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class DriveEventArgs : EventArgs
    {
        /// <summary>
        /// Channel and node together locate the drive; the name alone is not used to identify it
        /// here.
        /// </summary>
        private readonly int channel;
        private readonly string name;
        private readonly int node;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveEventArgs" /> class.
        /// </summary>
        /// <param name="driveName"> Name of the drive. </param>
        /// <param name="channel"> The channel. </param>
        /// <param name="node"> The node. </param>
        public DriveEventArgs(string driveName, int channel, int node)
        {
            // Assignment order does not matter; the fields are independent and readonly.
            this.node = node;
            this.name = driveName;
            this.channel = channel;
        }

        /// <summary>
        /// Gets the channel associated with this drive event.
        /// </summary>
        public int Channel => this.channel;

        /// <summary>
        /// Gets the drive name associated with the event.
        /// </summary>
        public string Name => this.name;

        /// <summary>
        /// Gets the node associated with this drive event.
        /// </summary>
        public int Node => this.node;
    }
}
