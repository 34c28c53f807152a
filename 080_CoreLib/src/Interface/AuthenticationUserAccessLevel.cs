namespace Core.Lib.Interface
{
    /// <summary>
    /// Access levels are spaced apart, with Service above Basic, so levels can be compared
    /// numerically.
    /// </summary>
    public enum AuthenticationUserAccessLevel
    {
        None = 0x0000,
        Basic = 0x0064,
        Service = 0x00C8,
        // The level Core requires to configure the authentication servers.
        Admin
    }
}
