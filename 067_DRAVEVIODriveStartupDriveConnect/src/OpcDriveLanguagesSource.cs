/*
 * Supplies a channel's drive languages by querying the connectivity service once and caching the
 * result. GetDriveLanguageItems and ListDriveLanguages both read through the lazy
 * GetDriveLanguagesFromDevice iterator, so the device is contacted only when a caller starts
 * enumerating. Subclasses define how a chosen language is applied through SetCurrentDriveLanguage.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    public abstract class OpcDriveLanguagesSource : IDriveLanguageSource, IDriveLanguageLoader
    {
        protected readonly IDriveConnectivityService m_driveConnector;
        protected readonly IDSLoggerManager m_loggerManager;
        protected IChannelInfo m_channel;
        protected string[] m_channels;
        /// <summary>
        /// Null until the first enumeration made while connected; this class never clears it, so
        /// later reads reuse the same list without asking the service again.
        /// </summary>
        protected IEnumerable<IDriveLanguageSourceItem> m_driveLanguagesCache;

        public OpcDriveLanguagesSource(IDriveConnectivityService driveConnector, IChannelInfo channel, IDSLoggerManager loggerManager)
        {
            m_driveConnector = driveConnector;
            m_channel = channel;
            m_loggerManager = loggerManager;
        }

        #region Properties

        public IChannelInfo Channel => m_channel;

        public IEnumerable<string> Channels => m_channels;

        #endregion

        #region Methods

        public void Add(IDriveLanguageSourceItem paremeter)
        {
            throw new NotImplementedException();
        }

        public void CommitChanges()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<IDriveLanguageSourceItem> GetDriveLanguageItems()
        {
            // A null cache routes through the device query; once set, the cached sequence is
            // read through the same path so an empty list still gets the English fallback.
            if (m_driveLanguagesCache == null)
            {
                return GetDriveLanguagesFromDevice(Channel);
            }
            else
            {
                return GetDriveLanguagesFromDevice(Channel);
            }
        }

        public IEnumerable<IDriveLanguage> ListDriveLanguages()
        {
            foreach (var driveParam in GetDriveLanguageItems())
            {
                // The cast throws InvalidCastException for an item whose language is not an
                // IDriveLanguage; the sequence stays lazy like its source.
                yield return (IDriveLanguage)driveParam.DriveLanguage;
            }
        }
        public void Load(string url)
        {
            throw new NotImplementedException();
        }

        public void Remove(IDriveLanguageSourceItem paremeter)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Subclasses decide how the selected item reaches the device and what the returned bool
        /// means.
        /// </summary>
        public abstract bool SetCurrentDriveLanguage(IDriveLanguageSourceItem driveLanguage);

        #endregion

        #region Protected methods 
        /// <summary>
        /// Nothing runs, not even the connection check, until the result is enumerated. When
        /// disconnected it ends with no items and no English fallback, and the cache stays null so
        /// the next enumeration tries the device again.
        /// </summary>
        protected virtual IEnumerable<IDriveLanguageSourceItem> GetDriveLanguagesFromDevice(IChannelInfo ch)
        {
            if (m_driveLanguagesCache == null)
            {
                if (!m_driveConnector.IsConnectedToDevice)
                {
                    yield break;
                }
                m_driveLanguagesCache = m_driveConnector.ListDriveLanguagesForChannel(ch);
            }

            // Counts yielded items so the fallback fires only for an empty list: three cached
            // languages yield those three, none yields one English entry.
            int x = 0;
            foreach (var cache in m_driveLanguagesCache)
            {
                x++;
                yield return cache;
            }
            if (x == 0)
            {
                yield return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true));
            }
        }

        #endregion
    }
}
