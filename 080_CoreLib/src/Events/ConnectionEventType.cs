namespace Core.Lib.Events
{
    /// <summary>
    /// Kinds of change reported by a drive connection.
    /// </summary>
    public enum ConnectionEventType
    {
        ParametersChanged,
        ParametersNotValid,
        ConnectedStatusChanged,
        ConnectionShutdown,
        DriveDestroy,
        CommonConnect,
        CommonDisconnect,
        RescanRequest,
        // A drive that lost its connection (Core Drive).
        Disconnected,
        // A parameter source to look at again after a pointer was edited.
        DiscoveryEvent
    }
}
