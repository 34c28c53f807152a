using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;


namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Entries
{
    /// <summary>
    /// This factory class will produce different type of entry provider
    /// </summary>
    public interface IEntriesFactory
    {
        /// <summary>
        /// Returns provider for faults
        /// </summary>
        IEntriesProvider GetFaultProvider();
        /// <summary>
        /// Returns provider for events
        /// </summary>
        IEntriesProvider GetEventProvider();
    }
}
