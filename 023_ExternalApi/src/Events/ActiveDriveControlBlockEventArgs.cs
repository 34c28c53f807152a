using System;

namespace ExternalApi.Events
{
    /// <summary>
    /// Public, immutable counterpart of the internal control-block event, exposing only the block
    /// flag.
    /// </summary>
    public class ActiveDriveControlBlockEventArgs : EventArgs
    {
        private readonly bool blockControl;

        /// <summary>
        /// Creates a new instance of the <see cref="ActiveDriveControlBlockEventArgs" /> class.
        /// </summary>
        /// <param name="blockControl">A flag to signal if control should be blocked.</param>
        public ActiveDriveControlBlockEventArgs(bool blockControl) => 
            this.blockControl = blockControl;

        /// <summary>
        /// Gets a boolean value that specifies if control of the active drive should be blocked.
        /// </summary>
        public bool BlockControl => blockControl;

        /// <summary>
        /// Null converts to null; otherwise only the block flag is copied, so the result cannot
        /// change after conversion.
        /// </summary>
        public static explicit operator ActiveDriveControlBlockEventArgs(Core.Lib.Events.ActiveDriveControlBlockEventArgs args) =>
            args is null ?
                (ActiveDriveControlBlockEventArgs)null :
                new ActiveDriveControlBlockEventArgs(args.BlockControl);
    }
}
