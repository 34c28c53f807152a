/*
 * Rewrites an address by replacing a known channel prefix with that channel's name. The name table
 * is rebuilt from the drive service's channel list whenever it signals a status change while
 * connected; before that it is empty and addresses pass through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup
{
    public class HumanReadableAddressConverter : IAddressConverter
    {
        private readonly Dictionary<string, string> _namesDictionary;
        public HumanReadableAddressConverter(IDriveConnectivityService driveConnector)
        {
            _namesDictionary = new Dictionary<string, string>();
            driveConnector.ConnectionStatusChanged += (sender, args) =>
            {
                if (driveConnector.IsConnectedToDevice)
                {
                    FillDictionary(driveConnector);
                }
            };
        }

        public string Convert(string address)
        {
            // SingleOrDefault throws if more than one key prefixes the address; with no match the
            // default pair has a null Key.
            var conversion = _namesDictionary.SingleOrDefault(keyValuePair => address.StartsWith(keyValuePair.Key));
            return conversion.Key != null ? address.Replace(conversion.Key, conversion.Value) : address;
        }

        private void FillDictionary(IDriveConnectivityService driveConnector)
        {
            _namesDictionary.Clear();
            foreach (IChannelInfo channelInfo in driveConnector.Channels)
            {
                // Key is 0x plus node and channel as four uppercase hex digits each, e.g. node 1,
                // channel 2 gives 0x00010002.
                string key = $"0x{channelInfo.NodeNumber:X04}{channelInfo.ChannelNumber:X04}";
                _namesDictionary.Add(key, channelInfo.Name);
            }
        }
    }
}
