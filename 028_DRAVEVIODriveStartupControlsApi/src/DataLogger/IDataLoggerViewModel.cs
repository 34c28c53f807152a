using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DRAVEVIO.Model;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Controls.Api.DataLogger
{
    /// <summary>
    /// IDataLoggerViewModel
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Services.Api.Drive.IDriveConnectivityProvider" />
    public interface IDataLoggerViewModel : IDriveConnectivityProvider, INotifyPropertyChanged, System.IDisposable
    {
        /// <summary>
        /// Occurs when [model configured].
        /// </summary>
        event EventHandler<ModelConfiguredEventArgs> ModelConfigured;
        /// <summary>
        /// Occurs when [properties changed].
        /// </summary>
        event EventHandler<DataloggerChangedEventArgs> PropertiesChanged;
        /// <summary>
        /// Occurs when [synchronization changed].
        /// </summary>
        event EventHandler<System.EventArgs> SynchronizationChanged;
        /// <summary>
        /// Gets or sets number of available signals.
        /// </summary>
        /// <value>
        /// The available signals count.
        /// </value>
        uint AvailableSignalsCount { get; set; }

        /// <summary>
        /// Gets the logger manager.
        /// </summary>
        /// <value>
        /// The logger manager.
        /// </value>
        IDSLoggerManager LoggerManager { get; }
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }
        /// <summary>
        /// Gets the plot data.
        /// </summary>
        /// <value>
        /// The plot data.
        /// </value>
        PlotDeserializationResult PlotData { get; }
        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>
        /// The settings.
        /// </value>
        IDataLoggerSettingsViewModel Settings { get; }
        /// <summary>
        /// Gets the signals.
        /// </summary>
        /// <value>
        /// The signals.
        /// </value>
        ObservableCollection<DataItem> Signals { get; }
        /// <summary>
        /// Gets a value indicating whether this <see cref="IDataLoggerViewModel"/> is synchronized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if synchronized; otherwise, <c>false</c>.
        /// </value>
        bool Synchronized { get; }

        /// <summary>
        /// Adds the new signal definition.
        /// </summary>
        void AddNewSignalDefinition();
        /// <summary>
        /// Determines whether this instance can add new signal definition.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can add new signal definition; otherwise, <c>false</c>.
        /// </returns>
        bool CanAddNewSignalDefinition();
        /// <summary>
        /// Determines whether this instance can change signal definition on the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>
        ///   <c>true</c> if this instance can change signal definition; otherwise, <c>false</c>.
        /// </returns>
        bool CanChangeSignalDefinition(int index);
        /// <summary>
        /// Determines whether this instance can clear.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can clear; otherwise, <c>false</c>.
        /// </returns>
        bool CanClear();
        /// <summary>
        /// Determines whether this instance can remove signal definition on specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>
        ///   <c>true</c> if this instance can remove signal definition; otherwise, <c>false</c>.
        /// </returns>
        bool CanRemoveSignalDefinition(int index);
        /// <summary>
        /// Determines whether this instance can start.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can start; otherwise, <c>false</c>.
        /// </returns>
        bool CanStart();
        /// <summary>
        /// Determines whether this instance can stop.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can stop; otherwise, <c>false</c>.
        /// </returns>
        bool CanStop();
        /// <summary>
        /// Determines whether this instance can trigger.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can trigger; otherwise, <c>false</c>.
        /// </returns>
        bool CanTrigger();
        /// <summary>
        /// Determines whether this instance can upload.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can upload; otherwise, <c>false</c>.
        /// </returns>
        bool CanUpload();
        /// <summary>
        /// Changes the signal definition.
        /// </summary>
        /// <param name="index">The index.</param>
        void ChangeSignalDefinition(int index);
        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();

        /// <summary>
        /// Configures this instance, opens configuration dialog.
        /// </summary>
        void Configure();

        /// <summary>
        /// Configures the view model.
        /// </summary>
        /// <param name="config">The configuration.</param>
        void ConfigureViewModel(IDataLoggerConfig config);

        /// <summary>
        /// Configures the view model.
        /// </summary>
        /// <param name="value">The value.</param>
        void ConfigureViewModel(PlotDeserializationResult value);

        /// <summary>
        /// Configures the view model.
        /// </summary>
        /// <returns><c>true</c> if configured otherwise <c>false</c></returns>
        bool ConfigureViewModel();

        /// <summary>
        /// Counts this instance.
        /// </summary>
        /// <returns>Number of signals.</returns>
        int Count();

        /// <summary>
        /// Gets the controller status.
        /// </summary>
        /// <returns>current <see cref="DataLoggerControllerStatusEventArgs"/> instance</returns>
        DataLoggerControllerStatusEventArgs GetControllerStatus();

        /// <summary>
        /// Gets the name of the data logger - derived from <see cref="DataloggerConfig"/>
        /// </summary>
        /// <param name="index">The datalogger index.</param>
        /// <returns>data logger name</returns>
        string GetDataLoggerName(int index);

        /// <summary>
        /// Refreshes the plot data.
        /// </summary>
        void RefreshPlotData();
        /// <summary>
        /// Removes the signal definition on specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        void RemoveSignalDefinition(int index);

        /// <summary>
        /// Selects the board and index.
        /// </summary>
        /// <param name="config">The configuration.</param>
        void SelectBoardAndIndex(IDataLoggerConfig config);
        /// <summary>
        /// Selects the parameters.
        /// </summary>
        /// <returns>Selected parameters for logging.</returns>
        IParameter[] SelectParameters();

        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();
        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();
        /// <summary>
        /// Triggers this instance.
        /// </summary>
        void Trigger();
        /// <summary>
        /// Uploads data from drive this instance.
        /// </summary>
        /// <returns></returns>
        bool Upload();
    }
}
