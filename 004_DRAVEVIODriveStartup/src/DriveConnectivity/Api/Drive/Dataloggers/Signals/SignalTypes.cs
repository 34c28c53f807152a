namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers.Signals
{
    /// <summary>
    /// Represents the signal type.
    /// </summary>
    public enum SignalTypes
    {
        /// <summary>
        /// Uknown type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Drive parameter.
        /// </summary>
        Parameter = 1,

        /// <summary>
        /// Application signal (no used)
        /// </summary>
        Application = 2,

        /// <summary>
        /// Drive variable.
        /// </summary>
        Variable = 3
    }
}
