namespace Core.Lib.Interface
{
    /// <summary>
    /// Protocol used to reach the drive; None means no connection.
    /// </summary>
    public enum DriveConnectionType
    {
        None,
        Http,
        Https,
        // Kinds DriveService tells a connected drive by.
        Bluetooth,
        Network,
        Unknown,
        // Drives the certificate check hides with the HTTPS ones.
        SecureEthernet
    }
}
