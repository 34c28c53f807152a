namespace Core.Lib.Interface
{
    /// <summary>
    /// Values are not contiguous; 0xFFFF marks an unread state.
    /// </summary>
    public enum AuthenticationState
    {
        Authenticated = 0x0000,
        AuthenticationRequested = 0x0004,
        Uninitialized = 0xFFFF,
        // A drive whose user has not logged on (Core logon).
        UserNotAuthenticated
    }
}
