/*
 * Controls a monitor: initialising it, adding parameters, locking it, pausing data reading,
 * switching between online and offline mode, and showing data logger samples. IsMonitorRunning
 * exposes whether it is running.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Collections.Generic;

    using Core.Lib.BaseClass;

    public interface IMonitorModuleInstance {
        #region Public Properties

        bool IsMonitorRunning { get; }

        #endregion Public Properties
        #region Public Methods and Operators

        void AddParameters(List<ParameterBaseDTO> parameterDtoList);

        void DrivesReconnected();

        bool InitialiseMonitor();

        bool LockMonitor(bool lockState);

        bool PauseDataReading(bool pause);

        void SetOfflineMode();

        void SetOnlineMode();

        /// <summary>
        /// The configuration and sample sets are passed by ref, so the callee may replace them.
        /// </summary>
        bool ShowDataloggerData(uint sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets, DateTime startTime);

        void ShutDown();

        void StopMonitor();

        #endregion Public Methods and Operators
    }
}
