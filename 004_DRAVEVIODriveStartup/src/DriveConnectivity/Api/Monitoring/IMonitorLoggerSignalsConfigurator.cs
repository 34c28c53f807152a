/*
 * Sets up a monitor logger for the given channel nodes using registered signals, and reports how
 * many signals one data logger can hold.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring
{
    /// <summary>
    /// Represents the data logger signals configurator.
    /// </summary>
    public interface IMonitorLoggerSignalsConfigurator : IDisposable
    {
        /// <summary>
        /// Returns success as a bool. The out map links parameters to their registered addresses.
        /// </summary>
        bool ConfigureMonitorLogger(string[] channelNodes, ISignalsRegistrationManager signalsRegistrationManager, out Dictionary<string, string> parametersToRegisteredAddresses);
        uint GetAvailableNumberOfSignalsByDataLogger();
    }
}
