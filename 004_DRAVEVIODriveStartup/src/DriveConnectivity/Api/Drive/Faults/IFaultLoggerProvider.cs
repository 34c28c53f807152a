namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults
{
    /// <summary>
    /// Interface for providing <see cref="IFaultLogger"/>.
    /// </summary>
    public interface IFaultLoggerProvider
    {
        /// <summary>
        /// Gets the FaultLogger for the specified channel
        /// </summary>
        IFaultLogger GetFaultLogger(int nodeNumber, int channelNumber);
    }
}
