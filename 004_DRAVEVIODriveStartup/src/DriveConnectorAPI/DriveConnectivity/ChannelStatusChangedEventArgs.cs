/*
 * Immutable event data for a channel status change. It holds the channel, the previous and current
 * statuses as integers, and the previous status as a ChannelStatus value.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    using System;

    public class ChannelStatusChangedEventArgs : EventArgs
    {
        public ChannelStatusChangedEventArgs(IChannelInfo channel, int prevStatus, int currStatus, ChannelStatus previousChannelStatus)
        {
            this.Channel = channel;
            this.PreviousStatus = prevStatus;
            // Only the previous status is also given in ChannelStatus form.
            this.PreviousChannelStatus = previousChannelStatus;
            this.CurrentStatus = currStatus;
        }

        public virtual IChannelInfo Channel { get; private set; }

        public virtual int CurrentStatus { get; private set; }

        public virtual int PreviousStatus { get; private set; }

        public virtual ChannelStatus PreviousChannelStatus { get; private set; }
    }
}
