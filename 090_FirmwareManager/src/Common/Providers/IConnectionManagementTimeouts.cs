/*
 * Supplies integer timeouts for disconnecting, for reconnecting and for each reconnection trial.
 */
namespace FirmwareManager.Common.Providers
{
    public interface IConnectionManagementTimeouts
    {
        int DisconnectionTimeout { get; }
        int ReconnectionTimeout { get; }
        int ReconnectionTrialTimeout { get; }
    }
}
