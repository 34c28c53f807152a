/*
 * Exposes parameters read from OPC channels as a single-language parameter source. Load only
 * records a semicolon-separated channel list and empties the cached items. The first call to
 * GetParameterItems then browses every group of every channel and fills the cache, which every
 * lookup method reads through. UpdateGroups re-reads chosen groups of one registered channel and
 * replaces cached items that have the same address. The language argument never changes which
 * items are returned, and Add, Remove and CommitChanges throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Parameters.OPC
{
    [UrlSelectorAttribute("DRAVEVIO.DriveStartup.Controls.OPCBoardSelector, DRAVEVIO.DriveStartup.Controls", "OPC", false)]
    public class OPCBoardParameterSource : IParameterSource, IParameterLoader
    {
        #region Fields

        protected IDriveLanguageService m_driveLanguageService;
        /// <summary>
        /// Channel names from Load; null before Load and after Dispose. LoadAllItems replaces a
        /// lone "default" entry with the connector's channel names.
        /// </summary>
        private string[] m_channels;
        private IDriveConnectivityService m_driveConnector;
        private IGroupBrowser m_groupBrowser;
        private IDSLoggerManager m_logger;
        /// <summary>
        /// Item cache: an empty list means not loaded yet, so the next GetParameterItems call
        /// browses the channels. It is set to null by Dispose.
        /// </summary>
        private List<IParameterSourceItem> m_parameterItems;

        #endregion Fields

        #region Constructor, Destructor

        public OPCBoardParameterSource(IDriveConnectivityService driveConnector, IGroupBrowser groupBrowser, IDriveLanguageService driveLanguageService, IDSLoggerManager logger)
        {
            m_logger = logger;
            m_driveConnector = driveConnector;
            // Only English is listed, so the all-languages methods walk the cached items exactly
            // once.
            SupportedDriveLanguagesList = new List<IDriveLanguageSourceItem>{GetDefaultDriveLanguage()};
            m_groupBrowser = groupBrowser;

            IsMultilanguageSource = false;
            m_driveLanguageService = driveLanguageService;
            m_parameterItems = new List<IParameterSourceItem>();
            Capabilities = ParameterSourceCapabilities.None;
        }
        #endregion Constructor, Destructor

        /// <summary>
        /// All opc parameter capabilities are turned OFF
        /// </summary>
        public ParameterSourceCapabilities Capabilities { get; set; }

        public IEnumerable<string> Channels => m_channels;

        protected bool IsDisposed { get; private set; }

        public bool IsMultilanguageSource { get; protected set; }

        public IList<IDriveLanguageSourceItem> SupportedDriveLanguagesList { get; protected set; }

        #region IParameterSource methods

        public void Add(IParameterSourceItem paremeter)
        {
            throw new NotImplementedException();
        }

        public void CommitChanges()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Do any clean up on the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public IParameter GetParameter(ParameterAddress addr)
        {
            // The service's default language is passed on but does not affect the result, because
            // the overload below always reads the same cached items.
            return GetParameter(addr, m_driveLanguageService.GetDriveDefaultLanguage().DriveLanguageEnum);
        }

        public IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            // SingleOrDefault throws InvalidOperationException if two cached items share the
            // address; the full load does not drop duplicate addresses.
            var item = GetParameterItems(GetDefaultDriveLanguage().DriveLanguageEnum).SingleOrDefault(p => p.Parameter.Address == addr);
            return item!=null ? item.Parameter : null;
        }

        public IParameterSourceItem GetParameterItem(
            string address,
            DriveLanguageEnum driveLanguage)
        {
            // Uses ordinal string equality and returns the first match, or null when none matches.
            return
                GetParameterItems(driveLanguage)
                    .FirstOrDefault(q => String.Equals(q.Address, address));
        }

        public IEnumerable<IParameterSourceItem> GetParameterItemForAllLanguages(
            string address)
        {
            return
                SupportedDriveLanguagesList.SelectMany(q => GetParameterItems(q.DriveLanguageEnum))
                .Where(q => String.Equals(q.Address, address));
        }

        public IEnumerable<IParameterSourceItem> GetParameterItems(DriveLanguageEnum driveLanguage)
        {
            // A load that finds nothing leaves the cache empty, so every later call browses the
            // channels again.
            if (m_parameterItems.Count == 0)
            {
                return LoadAllItems();
            }
            return m_parameterItems;
        }

        public IEnumerable<IParameterSourceItem> GetParameterItemsForAllLanguages()
        {
            return SupportedDriveLanguagesList.SelectMany(a => GetParameterItems(a.DriveLanguageEnum));
        }

        /// <param name="driveLanguage">
        /// drive language of returned parameters
        /// </param>
        public IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            foreach (var item in GetParameterItems(driveLanguage))
            {
                yield return item.Parameter;
            }
        }

        public void Load(string url)
        {
            m_parameterItems.Clear();
            // Example: "Ch1; Ch2" becomes ["Ch1", "Ch2"]. No browsing happens here; it waits for
            // the first item request.
            m_channels = url.Split(';').Select(x => x.Trim()).ToArray();
        }

        public void Remove(IParameterSourceItem paremeter)
        {
            throw new NotImplementedException();
        }

        public void UpdateGroups(string channel, IEnumerable<string> groupNames)
        {
            // The channel must match an entry recorded by Load exactly; a lone "default" entry
            // matches only after a full load has expanded it.
            if (!m_channels.Any(c => c == channel))
            {
                throw new ArgumentException(channel + " not registered with OPCBoardParameterSource");
            }

            foreach (var group in groupNames)
            {
                // An item with an address already in the cache is removed and re-added at the end,
                // so refreshed items move to the tail. If the cache was empty, these items fill it
                // and suppress the lazy full load.
                foreach (var par in m_groupBrowser.BrowseGroup(channel, group, true).OrderBy(par => par.Address))
                {
                    var newItem = new ParameterSourceItem(par);
                    var prevItem = m_parameterItems.FirstOrDefault(x => x.Address == newItem.Address);
                    if (prevItem != null)
                    {
                        m_parameterItems.Remove(prevItem);
                    }

                    m_parameterItems.Add(newItem);
                }
            }
        }

        #endregion IParameterSource methods

        /// <summary>
        /// Do any clean up on the object, and depending on the value of bDisposing,
        /// dispose (clean up) all objects from this object
        /// </summary>
        /// <param name="disposing">
        /// True = dispose all objects
        /// False = Don't dispose all objects
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // The connector is released and then all references are dropped, so any later
                    // use of the source fails.
                    var driveConnector = m_driveConnector;
                    if (driveConnector != null) driveConnector.Dispose();
                    m_driveConnector = null;

                    m_driveLanguageService = null;

                    m_parameterItems = null;

                    m_groupBrowser = null;

                    m_logger = null;

                    m_channels = null;

                    // The flag is set only when disposing is true, so a second Dispose(true) does
                    // nothing.
                    IsDisposed = true;
                }
            }
        }

        protected IDriveLanguageSourceItem GetDefaultDriveLanguage()
        {
            // A new English item is built on each call and is never taken from the language
            // service.
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.EN, true));
        }

        private IEnumerable<IParameterSourceItem> LoadAllItems()
        {
            try
            {
                // Reached when Load has not been called; the cache stays empty.
                if (m_channels == null)
                {
                    m_logger.LogWarning("Could not load items, there are no channels to load from");
                    return new List<IParameterSourceItem>();
                }
    
                // Example: Load("default") produces ["default"], which becomes the names of all
                // channels known to the drive connector.
                if (m_channels.Length == 1 && m_channels[0] == "default")
                {
                    m_channels = m_driveConnector.Channels.Select(q => q.Name).ToArray();
                }

                foreach (var c in m_channels)
                {
                    // Each channel must appear in the browser's channel list. The
                    // ArgumentException is not caught below and leaves the cache partly filled.
                    if (m_groupBrowser.Browse().All(x => x != c))
                    {
                        throw new ArgumentException(c + " not registered with OPCBoardParameterSource");
                    }

                    // loop through groups in a channel that represent folders in the OPC tools browser
                    foreach (var group in m_groupBrowser.BrowseChannel(c).OrderBy(q => q, new StringNaturalComparer()))
                    {
                        // loop through parameters in group
                        foreach (var par in m_groupBrowser.BrowseGroup(c, group, true).OrderBy(par => par.Address))
                        {
                            // Set default value for parameters in collection parameters
                            par.DefaultValue = par.Value == null
                                                   ? string.Empty
                                                   : TypeDescriptor.GetConverter(par.Value).ConvertToInvariantString(par.Value);
                            // The parameter's DefaultValue has just been set to the invariant
                            // string form of its current value, or to an empty string when the
                            // value is null. It is then wrapped and appended to the cache in
                            // natural group order and address order.
                            var scsi = new ParameterSourceItem(par);
                            m_parameterItems.Add(scsi);
                        }
                    }
                }
            }
            catch (NoDriveFoundException)
            {
            }
            // When NoDriveFoundException stops the load, the items added so far are kept and
            // returned.
            return m_parameterItems;
        }
    }
}
