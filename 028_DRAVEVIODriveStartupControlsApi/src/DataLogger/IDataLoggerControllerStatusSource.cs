using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    /// <summary>
    /// Publisher/Source for responding on datalogger's status change
    /// </summary>
    public interface IDataLoggerControllerStatusSource
    {
        /// <summary>
        /// Raised whenever the data logger controller status changes.
        /// </summary>
        event EventHandler<DataLoggerControllerStatusEventArgs> StatusChanged;
    }
}
