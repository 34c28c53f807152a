using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

    /// <summary>
    /// Represents the signals registration manager.
    /// </summary>
    public interface ISignalsRegistrationManager : IDisposable
    {
        /// <summary>
        /// Gets the available boards identifiers.
        /// </summary>
        string[] BoardIdentyfiers { get; }

        /// <summary>
        /// Gets the registered parameters addresses.
        /// </summary>
        string[] ParameterAddresses { get; }

        /// <summary>
        /// Gets the added signals count.
        /// </summary>
        uint SignalsCount { get; }

        /// <summary>
        /// Takes one of the identifiers listed in BoardIdentyfiers and returns that board's
        /// parameters.
        /// </summary>
        List<ParameterAddress> GetParametersByBoard(string boardIdentyfier);
        /// <summary>
        /// Register and Unregister each take a batch of parameters. SignalsCount reports the number
        /// of added signals.
        /// </summary>
        void Register(IEnumerable<ParameterAddress> parameters);
        void Unregister(IEnumerable<ParameterAddress> parameters);
    }
}
