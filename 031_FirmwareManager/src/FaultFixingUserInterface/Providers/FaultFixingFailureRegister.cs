using Core.Lib.Interface;
using System.Collections.Generic;

namespace FirmwareManager.FaultFixingUserInterface.Providers
{
    /// <summary>
    /// Class to register if a fixing had failed earlier.
    /// </summary>
    /// <seealso cref="FirmwareManager.FaultFixingUserInterface.Providers.IFaultFixingFailureRegister" />
    internal class FaultFixingFailureRegister : IFaultFixingFailureRegister
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultFixingFailureRegister"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        public FaultFixingFailureRegister(ICustomLogger logger)
        {
            // Maps each device key to its failure flag. A device that was cleared keeps its entry
            // with the value false rather than being removed, so the map never shrinks.
            this.failures = new Dictionary<string, bool>();
            this.logger = logger;
        }

        #endregion

        #region Variables

        /// <summary>
        /// The failures.
        /// </summary>
        private Dictionary<string, bool> failures;
        
        /// <summary>
        /// The logger.
        /// </summary>
        private ICustomLogger logger;

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified channel, node and serial number has failed earlier.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>
        ///   <c>true</c> if the specified channel has failed earlier; otherwise, <c>false</c>.
        /// </returns>
        public bool AlreadyFailed(int channel, int node, string serialNumber)
        {
            string key;

            // Logged before the lookup so every check appears in the debug log, including checks
            // for unknown devices.
            this.logger.Debug($"FaultFixingFailureRegister: Check whether {channel}/{node}/{serialNumber} is marked");
            {
                key = this.CreateKey(channel, node, serialNumber);
            }

            // A device that was never marked counts as not failed.
            if (this.failures.ContainsKey(key))
            {
                return this.failures[key];
            }

            return false;
        }

        /// <summary>
        /// Clears the specified channel, node and serial number failure entry..
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        /// <param name="serialNumber">The serial number.</param>
        public void Clear(int channel, int node, string serialNumber)
        {
            string key;

            this.logger.Debug($"FaultFixingFailureRegister: Clear failure for {channel}/{node}/{serialNumber}");
            {
                key = this.CreateKey(channel, node, serialNumber);
            }

            // Clearing an unknown device adds no entry; only a device that was already marked is
            // reset to false.
            if (this.failures.ContainsKey(key))
            {
                this.failures[key] = false;
            }
        }

        /// <summary>
        /// Marks the specified channel as failed.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        /// <param name="serialNumber">The serial number.</param>
        public void Failed(int channel, int node, string serialNumber)
        {
            string key;

            this.logger.Debug($"FaultFixingFailureRegister: Set failure for {channel}/{node}/{serialNumber}");
            {
                key = this.CreateKey(channel, node, serialNumber);
            }

            // The indexer adds a new entry or overwrites an existing one, so marking the same
            // device again has no further effect.
            this.failures[key] = true;
        }

        /// <summary>
        /// Creates a string key for dictionary from channel, node and serial number.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>A string key for dictionary from channel, node and serial number.</returns>
        private string CreateKey(int channel, int node, string serialNumber)
        {
            // The trimmed serial number alone is the key, so the same device is still recognised
            // after it moves to a different channel or node. For example, " AB12 " on 1/3 and
            // "AB12" on 2/5 share the key "AB12".
            string cleanedSN = serialNumber?.Trim();
            // A null, empty or whitespace-only serial number falls back to the position. For
            // example, channel 1 and node 3 give "1_3". A real serial number written in the same
            // form would map to the same entry.
            if (string.IsNullOrEmpty(cleanedSN))
            {
                cleanedSN = $"{channel}_{node}";
            }

            return cleanedSN;
        }

        #endregion
    }
}
