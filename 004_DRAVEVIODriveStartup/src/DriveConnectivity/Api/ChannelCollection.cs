/*
 * Keeps channel info objects in insertion order and finds them either by a board identifier string
 * or by channel and node numbers. Add rejects channel numbers outside 0 to 255. When the string
 * lookup finds nothing, the identifier of every stored channel is logged before
 * ChannelNotFoundException is thrown.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    /// List of connected channels to the pc
    /// </summary>
    public class ChannelCollection : IEnumerable<IChannelInfo>
    {
        private readonly List<IChannelInfo> _channels;
        /// <summary>
        /// The logger used to log information.
        /// </summary>
        private readonly IDSLoggerManager _loggerManager;
        /// <summary>
        /// Constructor.
        /// </summary>
        public ChannelCollection(IDSLoggerManager loggerManager)
        {
            _channels = new List<IChannelInfo>();
            _loggerManager = loggerManager;
        }

        public virtual int Count => _channels.Count;

        public virtual IChannelInfo[] this[string opcBoardAddress]
        {
            get
            {
                // The query is lazy and runs again for Any and for ToArray. Several channels can
                // share one identifier, so an array is returned.
                var chs = _channels.Where(ch => ch.ToBoardIdentifier() == opcBoardAddress);
                if (!chs.Any())
                {
                    _channels.ForEach(ch => _loggerManager.LogInformation("Unexpected Channel:" + ch.ToBoardIdentifier()));
                    throw new ChannelNotFoundException(opcBoardAddress);
                }
                return chs.ToArray();
            }
        }

        public virtual IChannelInfo this[Drive.OpcBoardIdentyfier boardIdentyfier]
        {
            get
            {
                // Single throws InvalidOperationException when no channel matches or when more
                // than one does, and Add does not stop duplicates.
                return _channels.Single(x => x.ChannelNumber == boardIdentyfier.ChannelNumber && x.NodeNumber == boardIdentyfier.NodeNumber);
            }
        }

        public virtual void Add(IChannelInfo channel)
        {
            // Accepted range is 0 to 255 inclusive: 255 is stored, while 256 or -1 is rejected.
            if (channel.ChannelNumber > 255 || channel.ChannelNumber < 0)
            {
                throw new ArgumentException("Channel number is not valid", "channel");
            }
            _channels.Add(channel);
        }

        public virtual void Clear()
        {
            _channels.Clear();
        }

        public virtual IEnumerator<IChannelInfo> GetEnumerator()
        {
            foreach (var item in _channels)
            {
                // Items are yielded lazily as the caller iterates, reading the live list.
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
