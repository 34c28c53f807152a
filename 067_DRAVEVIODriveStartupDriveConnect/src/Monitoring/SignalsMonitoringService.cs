/*
 * Runs live signal monitoring on a server. It registers signals, configures the monitor logger,
 * starts server monitoring, then polls samples on a background reading task and raises OnDataRead
 * with values grouped per signal. Start and Stop both stop the current reading and server
 * monitoring, change the registrations, then rebuild monitoring for the remaining set. Start takes
 * the monitor module lock. Stop releases it once no signals remain, Start releases it after a
 * failed start with no signals left, and Dispose always releases it. The reading loop maps sample
 * positions to _signalsIdentyfiers as ConfigureMonitor set them, so sample order must match
 * identifier order.
 */
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using Unity;
using System.Runtime.CompilerServices;
using System.Security;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Monitoring
{
    public class SignalsMonitoringService : ISignalsMonitoringService, IDisposable
    {
        #region Member variables

        private readonly IDSLoggerManager _loggerManager;

        /// <summary>
        /// Capacity that CheckCapacity compares the registered signal count against;
        /// StartMonitorServer overwrites it with the data logger's value on each start.
        /// </summary>
        private uint _monitoringSize = 26;

        private IMonitorLoggerSignalsConfigurator _monitorLoggerSignalsConfigurator;

        private IMonitorModuleInstance _monitorModuleInstance;

        private IReadingTaskManager _readingTaskManager;

        private IServer _server;

        private ISignalsRegistrationManager _signalsRegistrationManager;

        /// <summary>
        /// Position-indexed names: element j labels sample j of every SampleSet. It is reset to
        /// empty whenever configuration fails.
        /// </summary>
        private string[] _signalsIdentyfiers = new string[0];

        /// <summary>
        /// Starts as a no-op delegate so the event can be raised with no subscribers.
        /// </summary>
        private EventHandler<SignalMonitoringModelArgs> _signalMonitoringRead = (sender, args) => { };

        #endregion
        #region Event definitions

        public event EventHandler<SignalMonitoringModelArgs> OnDataRead
        {
            [MethodImpl(MethodImplOptions.NoInlining)] add { _signalMonitoringRead += value; }
            [MethodImpl(MethodImplOptions.NoInlining)] remove { _signalMonitoringRead -= value; }
        }

        #endregion
        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SignalsMonitoringService(IUnityContainer unity, IMonitorModuleInstance monitorModuleInstance,
            IReadingTaskManager readingTaskManager, ISignalsRegistrationManager signalsRegistrationManager,
            IMonitorLoggerSignalsConfigurator monitorLoggerSignalsConfigurator, IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            _monitorModuleInstance = monitorModuleInstance;
            _readingTaskManager = readingTaskManager;
            _signalsRegistrationManager = signalsRegistrationManager;
            _monitorLoggerSignalsConfigurator = monitorLoggerSignalsConfigurator;

            // Without a container _server stays null, and the reading loop then returns on its
            // first pass.
            if (unity != null)
            {
                _server = unity.Resolve<IServer>();
            }
        }

        #endregion
        #region Public and internal methods

        #region Implementation of ISignalsMonitoringService

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanStart()
        {
            return !_monitorModuleInstance.IsMonitorRunning;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Each dependency is disposed once and then nulled, so a repeated Dispose skips it.
            if (_signalsRegistrationManager != null)
            {
                _signalsRegistrationManager.Dispose();
                _signalsRegistrationManager = null;
            }

            if (_readingTaskManager != null)
            {
                _readingTaskManager.Dispose();
                _readingTaskManager = null;
            }

            if (_monitorLoggerSignalsConfigurator != null)
            {
                _monitorLoggerSignalsConfigurator.Dispose();
                _monitorLoggerSignalsConfigurator = null;
            }

            if (_monitorModuleInstance != null)
            {
                _monitorModuleInstance.LockMonitor(false);
                _monitorModuleInstance = null;
            }

            // A null server also makes any reading loop still running return at its next check.
            _server = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsRunning()
        {
            return _readingTaskManager.IsRunning;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start(IEnumerable<ParameterAddress> signals)
        {
            // Start returns silently if the monitor is already running or the lock cannot be
            // taken.
            if (!CanStart())
            {
                return;
            }

            if (!_monitorModuleInstance.LockMonitor(true))
            {
                return;
            }

            // Reading and server monitoring are stopped before registering, so monitoring is
            // rebuilt from the full new set.
            _readingTaskManager.Stop();
            StopMonitorServer();

            _signalsRegistrationManager.Register(signals);
            var result = StartMonitorServer();

            if (result)
            {
                _readingTaskManager.Start(ReadSignalValues);
            }
            else
            {
                // Only the signals passed in are rolled back; the lock is kept while other
                // registrations remain.
                _signalsRegistrationManager.Unregister(signals);
                _readingTaskManager.Stop();

                if (_signalsRegistrationManager.SignalsCount == 0)
                {
                    _monitorModuleInstance.LockMonitor(false);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop(IEnumerable<ParameterAddress> signals)
        {
            // Same teardown order as Start; if signals remain, monitoring is restarted below for
            // just those.
            _readingTaskManager.Stop();
            StopMonitorServer();
            _signalsRegistrationManager.Unregister(signals);

            if (_signalsRegistrationManager.SignalsCount == 0)
            {
                _monitorModuleInstance.LockMonitor(false);
                return;
            }

            // Reconfigure logger after sig. registrations updated
            if (StartMonitorServer())
            {
                _readingTaskManager.Start(ReadSignalValues);
            }
            else
            {
                _readingTaskManager.Stop();
            }
        }

        #endregion

        #endregion
        #region Non-Public methods

        #region Helpers

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ConfigureMonitor()
        {
            // By default the registered addresses serve both as reported names and as server
            // items.
            _signalsIdentyfiers = _signalsRegistrationManager.ParameterAddresses;
            var identifiers = _signalsRegistrationManager.ParameterAddresses;

            // When the count fits capacity and the configurator succeeds, its keys become the
            // reported names and its values the server items. For example, keys A,B with values
            // x,y report sample 0 as A.
            if (CheckCapacity() &&
                _monitorLoggerSignalsConfigurator.ConfigureMonitorLogger(GetBoardIdentyfiers(),
                    _signalsRegistrationManager, out var signalsIdentifiers))
            {
                _signalsIdentyfiers = signalsIdentifiers.Keys.ToArray();
                identifiers = signalsIdentifiers.Values.ToArray();
            }

            // An empty name list or item list means nothing can be mapped, so configuration fails.
            if (_signalsIdentyfiers.Length == 0 || identifiers.Length == 0)
            {
                _signalsIdentyfiers = new string[0];
                return false;
            }

            if (_server.AddItemsToMonitoring(identifiers))
            {
                return true;
            }

            // If the server refuses the items, any partly added items are cleared.
            _server.ClearItemsFromMonitoring();
            _signalsIdentyfiers = new string[0];

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string[] GetBoardIdentyfiers()
        {
            // Board identifiers are passed only when the signal count fits capacity; otherwise an
            // empty array goes to the configurator, StartMonitoring and StopMonitoring.
            if (CheckCapacity())
            {
                return _signalsRegistrationManager.BoardIdentyfiers;
            }
            return new string[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadSignalValues(object token)
        {
            // The token arrives boxed as object. Any other value falls back to None, and the loop
            // then ends only when _server becomes null.
            CancellationToken ct;
            if (token is CancellationToken)
            {
                ct = (CancellationToken)token;
            }
            else
            {
                ct = CancellationToken.None;
            }

            while (true)
            {
                // Sets the polling pace to about one pass per 10 ms, including passes with no
                // samples.
                Thread.Sleep(10);

                if (_server == null || ct.IsCancellationRequested)
                {
                    return;
                }

                if (!_server.MonitoringSamplesAvailable())
                {
                    continue;
                }

                MonitorSampleList monitoringSamplesList = null;
                _server.GetMonitoringSamples(ref monitoringSamplesList);

                if (monitoringSamplesList?.Items == null)
                {
                    continue;
                }

                var results = new Dictionary<string, SignalMonitoringModel>();
                foreach (var sampleList in monitoringSamplesList.Items)
                {
                    if (sampleList == null || !sampleList.DataAvailable || sampleList.SampleSet == null)
                    {
                        continue;
                    }

                    // Both lengths bound j, so surplus samples are dropped. For example, 5 samples
                    // and 3 identifiers yield indices 0 to 2 only.
                    for (var j = 0; j < sampleList.SampleSet.Length && j < _signalsIdentyfiers.Length; j++)
                    {
                        var identyfier = _signalsIdentyfiers[j];
                        var sampleValue =
                            SampleValue.Create(sampleList.SampleSet[j]);

                        // Several sample lists in one poll append to the same model, so a signal
                        // gets one value per list, in list order.
                        if (!results.ContainsKey(identyfier))
                        {
                            results.Add(identyfier, new SignalMonitoringModel(identyfier));
                        }

                        results[identyfier].Values.Add(sampleValue);
                    }
                }

                // The event is raised only when at least one value was collected in this pass.
                if (results.Count <= 0)
                {
                    continue;
                }

                var arg = new SignalMonitoringModelArgs(results);

                _signalMonitoringRead?.Invoke(this, arg);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool StartMonitorServer()
        {
            try
            {
                if (_signalsRegistrationManager.SignalsCount == 0)
                {
                    return false;
                }

                // Capacity is refreshed on every start. If the logger offers fewer slots than
                // registered signals, server buffers are sized to the signal count. For example,
                // with capacity 20 and 30 signals, buffers are set to 30, CheckCapacity then
                // fails, and ConfigureMonitor falls back to the plain addresses.
                _monitoringSize = _monitorLoggerSignalsConfigurator.GetAvailableNumberOfSignalsByDataLogger();
                if (_monitoringSize < _signalsRegistrationManager.SignalsCount)
                {
                    _server.InitMonitoringBuffers(_signalsRegistrationManager.SignalsCount);
                }

                if (!ConfigureMonitor())
                {
                    return false;
                }

                var errorMessage = string.Empty;
                if (_server.StartMonitoring(GetBoardIdentyfiers(), _signalsRegistrationManager.SignalsCount, ref errorMessage))
                {
                    return true;
                }

                // After a failed start, monitoring is stopped and its items cleared after a short
                // pause.
                _loggerManager.DebugLog("Starting signals monitoring failed: {0}", new object[] { errorMessage });
                _server.StopMonitoring(GetBoardIdentyfiers());
                Thread.Sleep(10);
                _server.ClearItemsFromMonitoring();

                return false;
            }
            finally
            {
                // Runs on every exit, including the early return when no signals are registered
                // and the failure paths.
                _server.ResumePollingItems();
            }
        }

        private void StopMonitorServer()
        {
            _server.StopMonitoring(GetBoardIdentyfiers());
            _server.ClearItemsFromMonitoring();
        }

        private bool CheckCapacity()
        {
            // The bound is inclusive: a count equal to the capacity still fits.
            return _signalsRegistrationManager.SignalsCount <= _monitoringSize;
        }
#endregion

#endregion
    }
}
