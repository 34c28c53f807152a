namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity
{
    /// <summary>
    /// A caller can mute connection events and later re-raise the current connection status without
    /// changing it.
    /// </summary>
    public interface IDriveConnectorConfigurator
    {
        /// <summary>
        ///     Exposes the mechanism to turn on/off of raisng events.
        /// </summary>
        bool EnableRaisingEvents { get; set; }

        /// <summary>
        ///     Provice a possibility to raise On connection status changed without change status.
        /// </summary>
        void RaiseOnConnectionStatusChanged();
    }
}
