using System.Collections.Generic;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using Core.Lib.Interface;
using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring
{
    /// <summary>
    /// Represents the signal monitoring service.
    /// </summary>
    public interface ISignalsMonitoringService : IDisposable
    {
        #region Events

        /// <summary>
        ///     Triggered when data is read
        /// </summary>
        event EventHandler<SignalMonitoringModelArgs> OnDataRead;
        #endregion

        #region Methods
        /// <summary>
        /// Start and Stop both take a set of signals, so one call can cover only a subset. Use
        /// CanStart to check whether monitoring can be started.
        /// </summary>
        void Start(IEnumerable<ParameterAddress> signals);
        void Stop(IEnumerable<ParameterAddress> signals);
        /// <summary>
        /// This is a method here, while IReadingTaskManager exposes IsRunning as a property.
        /// </summary>
        bool IsRunning();
        /// <summary>
        /// Check if the monitoring can be started
        /// </summary>
        /// <returns>true if can be started, false otherwise</returns>
        bool CanStart();
        #endregion
    }
}
