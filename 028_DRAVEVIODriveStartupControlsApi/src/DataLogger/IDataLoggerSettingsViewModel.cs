using System.Collections.Generic;
using System.ComponentModel;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    /// <summary>
    /// DataLoggerSettings viewmodel
    /// </summary>
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    /// <seealso cref="DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityProvider" />
    public interface IDataLoggerSettingsViewModel : IDriveConnectivityProvider, INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        ushort Index { get; set; }
        /// <summary>
        /// Gets or sets the board.
        /// </summary>
        /// <value>
        /// The board.
        /// </value>
        Board Board { get; set; }
        /// <summary>
        /// Gets or sets the board identifier.
        /// </summary>
        /// <value>
        /// The board identifier.
        /// </value>
        string BoardIdentifier { get; set; }
        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        /// <value>
        /// The interval.
        /// </value>
        uint Interval { get; set; }
        /// <summary>
        /// Gets or sets the post trigger time.
        /// </summary>
        /// <value>
        /// The post trigger time.
        /// </value>
        uint PostTriggerTime { get; set; }
        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        string Status { get; }
        /// <summary>
        /// Gets the status data.
        /// </summary>
        /// <value>
        /// The status data.
        /// </value>
        DataLoggerStatusModel StatusData { get; }
        /// <summary>
        /// Gets the triggered by.
        /// </summary>
        /// <value>
        /// The triggered by.
        /// </value>
        string TriggeredBy { get; }


        /// <summary>
        /// Adds the trigger settings.
        /// </summary>
        /// <param name="triggerIndex">The trigger index.</param>
        /// <returns></returns>
        ITriggerSettingsViewModel AddTriggerSettings(ushort triggerIndex);
        /// <summary>
        /// Clears the triggers.
        /// </summary>
        void ClearTriggers();

        /// <summary>
        /// Gets the triggers.
        /// </summary>
        /// <returns></returns>
        IEnumerable<ITriggerSettingsViewModel> GetTriggers();
        /// <summary>
        /// Updates the status.
        /// </summary>
        /// <param name="newStatus">The new status.</param>
        void UpdateStatus(DataLoggerStatusModel newStatus);
    }
}
