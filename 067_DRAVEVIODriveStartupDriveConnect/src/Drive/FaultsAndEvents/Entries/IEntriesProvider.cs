using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Entries
{
    /// <summary>
    /// Use to provide faults and/or events
    /// </summary>
    public interface IEntriesProvider
    {
        /// <summary>
        /// Channel
        /// </summary>
        IChannelInfo Channel { get; }
        /// <summary>
        /// Count of entries in device.  If resetting of counter supported, it’s a valid counter, because resetting will refresh current number of entries, for instance in event logger of the drive.
        /// </summary>
        /// <remarks>
        /// If counter reset unsupported, current implementation will try to read all faults/events in device starting from now, but this could adds additional unnecessary communication time.
        /// Recommendation in this case to call count once per  interested period of time.
        /// </remarks>
        int Count();

        /// <summary>
        /// Returns actual fault/Event. Supported in the LIVE mode.
        /// </summary>
        IFaultInfo Current();
        /// <summary>
        /// Read faults/events entries. 
        /// </summary>
        /// <param name="laterThenDate"> NULL means all entries, otherwise reading should be stop when current items occurrences time in log is early than laterThenDate </param>
        /// <param name="count"> 'count' is the maximum number of entries to read, -1 means all possible in device log. This value ignored if laterThenDate is provided. </param>
        /// <returns>Read sample in actual format. Should be not NULL, zero count isn't error, probably device don’t contains requested entries.</returns>
        List<IFaultInfo> ReadEntries(DateTime? laterThenDate, int count = -1);
    }
}
