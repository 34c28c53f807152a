using System;
using CoreEvents = Core.Lib.Events;
using Raised = ExternalApi.Enums.RaisedItem;

namespace ExternalApi.Events
{
    /// <summary>
    /// Reports which item changed as the public enum, keeping the internal enum out of client code.
    /// </summary>
    public class DriveItemChangedEventArgs : EventArgs
    {
        private readonly Raised item;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveItemChangedEventArgs"/> class.
        /// </summary>
        /// <param name="item">The <see cref="Raised"/> item that changed.</param>
        public DriveItemChangedEventArgs(Raised item) => 
            this.item = item;

        /// <summary>
        /// Gets the item that was changed.
        /// </summary>
        /// <value>The <see cref="Raised"/> item changed.</value>
        public Raised Item => item;

        /// <summary>
        /// Null converts to null. The item is cast between enums, so its underlying value is kept
        /// as is; a value with no matching public member still passes through unchanged.
        /// </summary>
        public static explicit operator DriveItemChangedEventArgs(CoreEvents.DriveItemChangedEventArgs args) =>
            args is null ?
                (DriveItemChangedEventArgs)null :
                new DriveItemChangedEventArgs((Raised)args.Item);
    }
}
