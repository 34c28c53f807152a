using Core.Lib.Interface;

namespace Core.Modules.OpcServer.DriveControlProfile 
{
    /// <summary>
    /// Defines available drive control profile identifiers.
    /// </summary>
    public enum DriveControlProfileIdentifier 
    {
        /// <summary>
        /// Numeric values are the identifiers reported by the drive; ProfileUnkonwn is zero, the
        /// default of the enum, so an unread value maps to it.
        /// </summary>
        ProfileUnkonwn = 0
        ,ProfileSpeed = 16641
        ,ProfileHVAC = 17665
    }

    /// <summary>
    /// Interface for drive control commands.
    /// </summary>
    interface IDriveControlProfile 
    {
        /// <summary>
        /// Gets profile identifier.
        /// </summary>
        DriveControlProfileIdentifier ProfileID { get; }

        /// <summary>
        /// Gets connected <see cref="IDeviceDrive"/>.
        /// </summary>
        IDeviceDrive Drive { get; }

        /// <summary>
        /// Starts a motor, requests the drive to go into ready to switch on state.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops given drive with specific moda (ramp stop or fast stop).
        /// </summary>
        void Stop();

        /// <summary>
        /// Performs coast stop.
        /// </summary>
        void CoastStop();

        /// <summary>
        /// Resets the fault/alarm.
        /// </summary>
        void Reset();

        /// <summary>
        /// Sets or clears local control mode.
        /// </summary>
        /// <param name="value">The value of the local control state.</param>
        void SetLocalControl(bool value);
    }
}
