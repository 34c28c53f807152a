using Core.Lib.Events;
using System;
using Notify = ExternalApi.Models.DriveNotification;

namespace ExternalApi.Events
{
    /// <summary>
    /// Contains the arguments for <see cref="DriveNotificationEventArgs"/>
    /// </summary>
    public class DriveNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// All fields are readonly, so a handler cannot alter what later handlers of the same event
        /// see.
        /// </summary>
        private readonly int channel;
        private readonly string driveName;
        private readonly bool isConnected;
        private readonly int node;
        private readonly Notify notification;

        /// <summary>
        /// Creates a new instance of the <see cref="DriveNotificationEventArgs" /> class.
        /// </summary>
        /// <param name="channel">The channel of the event.</param>
        /// <param name="driveName">The name of the drive for the event.</param>
        /// <param name="isConnected">The Boolean check if the drive is connected.</param>
        /// <param name="node">The node of the event.</param>
        /// <param name="notification">The notification for the drive.</param>
        public DriveNotificationEventArgs(int channel, string driveName, bool isConnected, int node, Notify notification)
        {
            this.channel = channel;
            this.driveName = driveName;
            this.isConnected = isConnected;
            this.node = node;
            this.notification = notification;
        }

        /// <summary>
        /// Gets the channel of the drive for the event.
        /// </summary>
        public int Channel => channel;


        /// <summary>
        /// Gets the name of the drive for the event.
        /// </summary>
        public string DriveName => driveName;

        /// <summary>
        /// Gets the Boolean check if the drive is connected.
        /// </summary>
        public bool IsConnected => isConnected;

        /// <summary>
        /// Gets the node of the drive for the event.
        /// </summary>
        public int Node => node;

        /// <summary>
        /// Gets the notification for the drive.
        /// </summary>
        public Notify Notification => notification;

        /// <summary>
        /// Null converts to null. The notification goes through its own explicit conversion to the
        /// public model, so the internal notification type is not exposed. Channel, name,
        /// connection state and node are copied as they are. Note the constructor takes channel
        /// before drive name, unlike the connection event.
        /// </summary>
        public static explicit operator DriveNotificationEventArgs(Core.Lib.Events.DriveNotificationEventArgs args) =>
            args is null ?
                (DriveNotificationEventArgs)null :
                new DriveNotificationEventArgs(args.Channel, args.DriveName, args.IsConnected, args.Node, (Notify)args.Notification);
    }
}
