namespace Core.Lib.Interface
{
    /// <summary>
    /// Interface of the active drive. It contains the definition of the active specific drive.
    /// </summary>
    public interface IActiveDrive : IUiDrive
    {
        /// <summary>
        /// Simple Drive Control (SimpleDriveControl).
        /// SimpleDriveControl class uses this interface to complete fall operation. Any drive, which implements this interface, can use full control over SimpleDriveControl buttons like Fault Reset etc...
        /// SimpleDriveControl will automatically enable only appropriate buttons when the drive is connected or not.
        /// </summary>
        void CoastStop();

        /// <summary>
        /// Is control enabled for the current drive.
        /// </summary>
        bool IsDriveControlBlocked();

        /// <summary>
        /// It simulates the action. For example, in the Basic/Deluxe DriveWare software, no drive control is allowed while there is a stop procedure
        /// for a drive to which the drive system/controls are connected to.
        /// </summary>
        bool LongOperationPrevented();

        /// <summary>
        /// Raises the DriveControlBlocked event.
        /// </summary>
        /// <param name="block">Indicates whether the drive control block status is requested.</param>
        void RaiseDriveControlBlockNotification(bool block);

        /// <summary>
        /// Sets the drive to be remote. The same as IsLocalRequestDisabled = true + Stop() +ResetFault().
        /// </summary>
        void RemoveFromLocalControl();

        /// <summary>
        /// It sends fault reset command to the drive.
        /// </summary>
        void ResetFaults();

        /// <summary>
        /// Sets the given value as the speed or torque reference of the drive, depending 
        /// on the drive application type, i.e. speed or torque.
        /// </summary>
        /// <param name="value">The value to be set as the reference of the drive.</param>
        void SetReference(double value);

        /// <summary>
        /// Sets the drive to be local. The same as IsLocalRequestDisabled = false + Stop() + ResetFault().
        /// </summary>
        void SetToLocalControl();

        /// <summary>
        /// Starts the drive, external start source required.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the drive normally.
        /// </summary>
        void Stop();
    }
}
