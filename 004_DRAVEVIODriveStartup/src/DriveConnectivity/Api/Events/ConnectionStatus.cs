namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events
{
    /// <summary>
    /// This class will be the payload of the Prism Events DeviceConnectedEvent and DeviceDisconnectedEvent
    /// </summary>
    public class ConnectionStatus
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStatus"/> class.
        /// </summary>
        public ConnectionStatus() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStatus"/> class.
        /// </summary>
        /// <param name="isConnected">if set to true [is connected].</param>
        public ConnectionStatus(bool isConnected)
        {
            // The parameterless constructor leaves IsConnected false; this overload is the only
            // way to create a status that reports a connected drive, since the setter is private.
            IsConnected = isConnected;
        }

        /// <summary>
        /// Gets if connected or not
        /// </summary>
        public virtual bool IsConnected { get; private set; }
    }
}
