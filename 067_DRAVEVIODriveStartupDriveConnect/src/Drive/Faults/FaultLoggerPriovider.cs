using System;
using System.Collections.Generic;

using Core.Lib;

using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Entries;
using DRAVEVIO.DriveStartup.ResourcesLib;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.Faults
{
    /// <summary>
    /// Implements <see cref="IFaultLoggerProvider"/>.
    /// </summary>
    public class FaultLoggerPriovider : IFaultLoggerProvider
    {
        #region Constructor
        /// <summary>
        /// Initialize the provider
        /// </summary>
        /// <param name="driveConnector">The drive connector used for drive communication</param>
        /// <param name="loggerManager">The manager used for logging</param>
        public FaultLoggerPriovider(IDriveConnectivityService driveConnector, IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            _faultLoggers = new Dictionary<Tuple<int, int>, IFaultLogger>();
            _driveConnector = driveConnector;

            ((IDeviceConnectivityService)_driveConnector).ConnectionStatusChanged += this.OnConnectionStatusChanged;

            // Builds loggers at once if the drive is already connected; when it is not, the
            // dictionary stays empty until a status change or the first lookup.
            RefreshFaultLoggers();
        }
        #endregion

        #region IFaultLoggerProvider Members
        /// <summary>
        /// Get the fault logger for a channel
        /// </summary>
        /// <param name="nodeNumber">The node number</param>
        /// <param name="channelNumber">The channel number</param>
        /// <returns>The fault logger of the channel or null if it does not exists</returns>
        public IFaultLogger GetFaultLogger(int nodeNumber, int channelNumber)
        {
            IFaultLogger result = null;

            // An empty dictionary triggers a refresh, so a lookup made before any status change
            // can still find loggers. When disconnected the refresh leaves it empty and the lookup
            // returns null.
            if (_faultLoggers.Count == 0)
            {
                RefreshFaultLoggers();
            }

            // Tuple compares by value, so a new (node, channel) key matches the key stored during
            // refresh.
            Tuple<int, int> key = new Tuple<int, int>(nodeNumber, channelNumber);

            if (_faultLoggers.ContainsKey(key))
            {
                string m = String.Format(ResourceUtils.DEBUG_RETRIEVED_FAULT_LOGGER, nodeNumber, channelNumber);
                _loggerManager.DebugLog(m);

                result = _faultLoggers[key];
            }
            else
            {
                // This message is also logged when other channels are loaded but this node and
                // channel pair is not among them.
                string message = String.Format("FaultLoggerProvider is empty, fault logger cannot be returned for Node {0} channel {1}", nodeNumber, channelNumber);
                _loggerManager.DebugLog(message);
            }

            return result;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called when the drive connectivity status changes
        /// </summary>
        /// <param name="sender">Not used</param>
        /// <param name="e">Not used</param>
        private void OnConnectionStatusChanged(object sender, System.EventArgs e)
        {
            RefreshFaultLoggers();
        }

        /// <summary>
        /// Creates or refreshes the fault loggers of all channels when connected, otherwise removes them
        /// </summary>
        private void RefreshFaultLoggers()
        {
            IEnumerator<IChannelInfo> channelEnumerator = null;
            Tuple<int, int> key = default(Tuple<int, int>);
            EntriesFactory entriesfactory = default(EntriesFactory);
            IFaultLogger faultlogger = default(IFaultLogger);

            // Any status change leads here. A connected status keeps and reloads existing loggers,
            // and any other status drops them all.
            if (((IDeviceConnectivityService)_driveConnector).IsConnectedToDevice)
            {
                channelEnumerator = _driveConnector.Channels.GetEnumerator();

                try
                {
                    while (channelEnumerator.MoveNext())
                    {
                        IChannelInfo channelInfo = channelEnumerator.Current;

                        key = new Tuple<int, int>(channelInfo.NodeNumber, channelInfo.ChannelNumber);

                        // Only channels not seen before get a new logger. A channel that is no
                        // longer reported keeps its old entry until a disconnect clears the
                        // dictionary.
                        if (!_faultLoggers.ContainsKey(key))
                        {
                            entriesfactory = new EntriesFactory(_driveConnector, channelInfo, _loggerManager);
                            _faultLoggers.Add(key, new FaultLogger(entriesfactory.GetFaultProvider(), entriesfactory.GetEventProvider(), _loggerManager));
                        }
                        else
                        {
                            faultlogger = _faultLoggers[key];

                            if (faultlogger != null)
                            {
                                // Clear runs before Download so entries held from the previous
                                // connection are not mixed with the newly downloaded ones.
                                faultlogger.Clear();
                                faultlogger.Download();
                            }
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed even when creating or downloading a logger
                    // throws. A failure partway leaves the loggers added before it in place.
                    if (channelEnumerator != null)
                    {
                        channelEnumerator.Dispose();
                    }
                }
            }
            else
            {
                // Dropping every logger on disconnect makes the next connect build new ones from
                // the channels the drive reports then.
                _faultLoggers.Clear();
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// The drive connector used for drive communication
        /// </summary>
        private readonly IDriveConnectivityService _driveConnector;

        /// <summary>
        /// The fault loggers available
        /// </summary>
        private readonly Dictionary<Tuple<int, int>, IFaultLogger> _faultLoggers;

        /// <summary>
        /// The debug logger.
        /// </summary>
        private readonly IDSLoggerManager _loggerManager;
        #endregion
    }
}
