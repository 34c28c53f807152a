namespace Core.Lib.Events
{
    using System;

    /// <summary>
    /// The connected drives refreshed event args.
    /// </summary>
    public class RefreshAllDrivesFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Records whether a user action started the refresh, so subscribers can tell it from an
        /// automatic one.
        /// </summary>
        public RefreshAllDrivesFinishedEventArgs(bool userFired)
        {
            UserFired = userFired;
        }

        public bool UserFired { get; }
    }
}
