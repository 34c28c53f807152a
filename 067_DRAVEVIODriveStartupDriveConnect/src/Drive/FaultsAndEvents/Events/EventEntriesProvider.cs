/*
 * Provides the event log by using the base class reading unchanged and only fixing the address
 * prefix. Its slots are therefore read at the board identifier followed by EL.L_ and a two-digit
 * slot number, with the same sub-addresses as for faults.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Entries;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Events
{
    internal class EventEntriesProvider : EntriesProvider
    {
        public const string EventLoggerPrefix = "EL.L";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventEntriesProvider(IDriveConnectivityService driveConnector, IChannelInfo channel, IDSLoggerManager loggerManager)
            : base(driveConnector, channel, loggerManager, EventLoggerPrefix)
        {
        }
    }
}
