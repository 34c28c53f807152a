/*
 * Supplies fixed values through IConnectionManagementTimeouts: 50000 for both disconnection and
 * reconnection, and 5000 for a single reconnection trial.
 */
namespace FirmwareManager.Common.Providers
{
    internal class ConnectionManagementTimeouts : IConnectionManagementTimeouts
    {
        private const int disconnectionTimeout = 50000;
        private const int reconnectionTimeout = 50000;
        private const int reconnectionTrialTimeout = 5000;

        public int DisconnectionTimeout => disconnectionTimeout;

        public int ReconnectionTimeout => reconnectionTimeout;

        public int ReconnectionTrialTimeout => reconnectionTrialTimeout;
    }
}
