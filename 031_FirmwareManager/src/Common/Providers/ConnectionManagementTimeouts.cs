/*
 * Fixed timeouts: 50000 for disconnection and reconnection, 5000 per reconnection trial.
 */
namespace FirmwareManager.Common.Providers
{
    internal class ConnectionManagementTimeouts : IConnectionManagementTimeouts
    {
        public int DisconnectionTimeout =>
            50000;

        public int ReconnectionTimeout => 50000;

        public int ReconnectionTrialTimeout => 5000;
    }
}
