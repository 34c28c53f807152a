/*
 * Kinds of connection event: parameter change or invalidity, connected-status change, shutdown.
 */
namespace ExternalApi.Enums
{
    public enum ConnectionEventType
    {
        ParametersChanged,
        ParametersNotValid,
        ConnectedStatusChanged,
        ConnectionShutdown
    }
}
