using System.Collections.Generic;

using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity
{
    /// <summary>
    /// Browses the drive channels.
    /// </summary>
    public interface IChannelsBrowser
    {
        /// <summary>
        /// Browses the channels.
        /// </summary>
        /// <returns>Enumerable of available channels</returns>
        IEnumerable<IChannelInfo> BrowseChannels();
    }
}
