namespace ExternalApi.Interfaces
{
    /// <summary>
    /// A drive that can also be controlled: start, stop, coast stop, reference, fault reset and
    /// local control. Every IDrive member applies as well. LongOperationPrevented and
    /// IsDriveControlBlocked tell callers when a control action should not be issued.
    /// </summary>
    public interface IActiveDrive : IDrive
    {
        /// <summary>
        /// Perfoms coast stop drive
        /// </summary>
        void CoastStop();

        /// <summary>
        /// Returns true if the drive control is blocked.
        /// </summary>
        bool IsDriveControlBlocked();

        /// <summary>
        /// Returns if an active long operation blocks the GUI action.
        /// </summary>
        /// <returns>True if an action was triggered recently.</returns>
        bool LongOperationPrevented();

        /// <summary>
        /// Triggers the event, that an operator drive control triggered which could cause danger.
        /// </summary>
        /// <param name="block">True if the GUI operation should block the drive control.</param>
        void RaiseDriveControlBlockNotification(bool block);

        /// <summary>
        /// Removes the drive from local control.
        /// </summary>
        void RemoveFromLocalControl();

        /// <summary>
        /// Resets drive faults
        /// </summary>
        void ResetFaults();

        /// <summary>
        /// Sets the drive reference
        /// </summary>
        /// <param name="value">reference value</param>
        void SetReference(double value);

        /// <summary>
        /// Sets the drive to local control.
        /// </summary>
        void SetToLocalControl();

        /// <summary>
        /// Starts the Drives
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the drive
        /// </summary>
        void Stop();
    }
}
