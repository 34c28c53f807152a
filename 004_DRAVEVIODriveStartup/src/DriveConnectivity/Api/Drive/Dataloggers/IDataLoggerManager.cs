using System.Collections.Generic;
using System;
using System.ComponentModel;
using Core.Lib.Interface;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers;


namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers
{
    /// <summary>
    /// Interface for the datalogger manager and stores the reference to a single datalogger
    /// </summary>
    public interface IDataLoggerManager : IDisposable, INotifyPropertyChanged
    {
        #region Public Properties
        /// <summary>
        /// Holds the configuration of the datalogger regarding the connected drive
        /// </summary>
        Core.Lib.BaseClass.DataloggerConfiguration Configuration { get; }

        /// <summary>
        /// Identifier of the current instance of the <see cref="DataLoggerManager"/>
        /// </summary>
        ushort Id { get; }

        /// <summary>
        /// Identifies if the <see cref="DataLoggerManager"/> has completed its data filling
        /// </summary>
        bool IsDataFilled { get; }

        /// <summary>
        /// Identifies if the <see cref="DataLoggerManager"/> has uploaded the user selected data type
        /// </summary>
        bool IsDataUploaded { get; }

        /// <summary>
        /// Identifies if the <see cref="DataLoggerManager"/> has been initialized
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Reference to the Properties DataLogger from the library
        /// </summary>
        Core.Lib.BaseClass.DataloggerProperties? Properties { get; }

        /// <summary>
        /// Reference to the Samples of DataLogger class from the library
        /// </summary>
        Core.Lib.BaseClass.DataloggerSampleSets Samples { get; }

        /// <summary>
        /// Status variable for the current instance of the <see cref="DataLoggerManager"/>
        /// </summary>
        DataLoggerStatusModel Status { get; }

        /// <summary>
        /// Holds the trigger data for the current instance of the <see cref="DataLoggerManager"/>
        /// </summary>
        Dictionary<ushort, DataLoggerTriggerModel> TriggersData { get; }
        #endregion //Public Properties

        #region Public Methods
        /// <summary>
        /// Clears the <see cref="DataLoggerManager"/> data and state to prepare for reading
        /// </summary>
        void Clear();

        /// <summary>
        /// Retrieve the TaskStatus of the Status Subapplication
        /// </summary>
        /// <returns><see cref="DataLoggerResult"/></returns>
        DataLoggerResult GetDataFromDrive();

        /// <summary>
        /// Downloads the Datalogger settings that was changed and needs to be set to the drive
        /// </summary>
        DataLoggerResult SetDataToDrive();

        /// <summary>
        /// Starts the current instance of <see cref="DataLoggerManager"/>
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the current instance of <see cref="DataLoggerManager"/>
        /// </summary>
        void Stop();

        /// <summary>
        /// Triggers the current instance of <see cref="DataLoggerManager"/>
        /// </summary>
        void Trigger();

        /// <summary>
        /// Retrieves the sample set data from the drive to the local memory
        /// </summary>
        /// <returns>True if all new sampleset was downloaded, otherwise false in case of error</returns>
        bool Upload();
        #endregion //Public Methods
    }
}
