using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals
{
    /// <summary>
    /// Represents the interface for reading signal value from the dadalogger memory.
    /// </summary>
    public interface ISignalValue
    {
        #region Public Properties
        /// <summary>
        /// Identifyies the time when datalogger sample period starts.
        /// </summary>
        DateTime SampleTimeStart { get; }

        /// <summary>
        /// Return signal values samples.
        /// </summary>
        double[] Samples { get; }
        #endregion //Public Properties
    }
}
