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
        Authorized
    }
}
