/*
 * Picks event and fault entry providers by the channel's board platform: a Unicos board gets the
 * Unicos-specific providers, and every other platform gets the generic ones. The connector,
 * channel and logger given to the constructor are held and passed unchanged to each provider it
 * creates. Each Get call builds a new provider rather than reusing an earlier one.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Faults;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Entries
{
    /// <summary>
    /// Creates event & fault entries parsers that are work with specified board type
    /// </summary>
    internal class EntriesFactory : IEntriesFactory
    {
        private readonly IChannelInfo m_channel;
        private readonly IDriveConnectivityService m_driveConnector;
        private readonly IDSLoggerManager m_loggerManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EntriesFactory(
            IDriveConnectivityService driveConnector,
            IChannelInfo channel,
            IDSLoggerManager loggerManager)
        {
            m_driveConnector = driveConnector;
            m_channel = channel;
            m_loggerManager = loggerManager;
        }

        #region IEntriesFactory Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEntriesProvider GetEventProvider()
        {
            // BoardPlatform is read on every call, so a channel whose platform changes between
            // calls gets the provider that matches its current platform.
            if (m_channel.BoardPlatform == BoardPlatformType.Unicos)
            {
                return new UnicosEventEntriesProvider(m_driveConnector, m_channel, m_loggerManager);
            }
            else
            {
                return new EventEntriesProvider(m_driveConnector, m_channel, m_loggerManager);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEntriesProvider GetFaultProvider()
        {
            // This is the same platform test as for events, so the events and faults of one
            // channel come from providers of the same platform family.
            if (m_channel.BoardPlatform == BoardPlatformType.Unicos)
            {
                return new UnicosFaultEntriesProvider(m_driveConnector, m_channel, m_loggerManager);
            }
            else
            {
                return new FaultEntriesProvider(m_driveConnector, m_channel, m_loggerManager);
            }
        }

        #endregion
    }
}
