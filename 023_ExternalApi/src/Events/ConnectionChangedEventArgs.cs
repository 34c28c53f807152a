/*
 * Carries one drive connection change (drive name, channel, node, connected flag and event kind)
 * as read-only event data. It can be built directly or by an explicit cast from the Core.Lib args
 * of the same name, and it renders itself as a labelled multi-line text block.
 */
using Core.Lib.Events;
using System;

namespace ExternalApi.Events
{
    public class ConnectionChangedEventArgs : EventArgs
    {
        private readonly int channel;
        private readonly string driveName;
        private readonly ConnectionEventType eventType;
        private readonly bool isConnected;
        private readonly int node;

        public ConnectionChangedEventArgs(string driveName, int channel, int node, bool isConnected, ConnectionEventType @event)
        {
            this.channel = channel;
            this.driveName = driveName;
            this.eventType = @event;
            this.isConnected = isConnected;
            this.node = node;
        }

        public int Channel => channel;

        public string DriveName => driveName;

        public ConnectionEventType EventType => eventType;

        public bool IsConnected => isConnected;

        public int Node => node;

        /// <summary>
        /// Copies each field across one-to-one, and EventType passes through unconverted. A null
        /// source yields null rather than throwing.
        /// </summary>
        public static explicit operator ConnectionChangedEventArgs(Core.Lib.Events.ConnectionChangedEventArgs args) =>
            args is null ?
                (ConnectionChangedEventArgs)null :
                new ConnectionChangedEventArgs(args.DriveName, args.Channel, args.Node, args.IsConnected, args.EventType);

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("Drive Connection Message");
            // Lines are joined with \n rather than Environment.NewLine, and the labels are
            // tab-aligned, so Node gets two tabs.
            sb.Append($"\nDrive Name:\t{this.DriveName}");
            sb.Append($"\nChannel:\t{this.Channel}");
            sb.Append($"\nNode:\t\t{this.Node}");
            sb.Append($"\nEvent Type:\t{this.EventType}");
            sb.Append($"\nIsConnected:\t{this.IsConnected}");
            return sb.ToString();
        }
    }
}
