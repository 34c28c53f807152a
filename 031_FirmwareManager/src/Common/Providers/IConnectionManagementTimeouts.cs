/*
 * Read-only timeouts for disconnecting, for reconnecting and for each reconnection trial, given as
 * ints with no stated unit.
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
