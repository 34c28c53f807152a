/*
 * Bundles one data item with its channel and a display-format converter so that the item's raw
 * value can be decoded into a formatted value. Drive attributes are derived from the item once, at
 * construction.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    public class ParameterProperties
    {
        public static readonly ParameterProperties Empty;

        private readonly IDisplayFormatValueConverter _displayFormatConverter;

        private DriveParameterAttributes _attributes;

        private IChannelInfo _channel;

        private IDataItem _item;

        public virtual DriveParameterAttributes Attributes
        {
            get { return _attributes; }
            private set { _attributes = value; }
        }

        public virtual IChannelInfo Channel
        {
            get { return _channel; }
            private set { _channel = value; }
        }

        public virtual IDataItem Item
        {
            get { return _item; }
            set { _item = value; }
        }

        public ParameterProperties(IDataItem dataItem, IChannelInfo channel, IDisplayFormatValueConverter displayFormatConverter)
        {
            Item = dataItem;
            Channel = channel;
            if (dataItem != null)
            {
                // Attributes are set only here, so a null item leaves them null, and assigning
                // Item later does not refresh them.
                Attributes = new DriveParameterAttributes(dataItem);
            }
            _displayFormatConverter = displayFormatConverter;
        }

        static ParameterProperties()
        {
            // Shared placeholder instance with every dependency null.
            Empty = new ParameterProperties(null, null, null);
        }
        public virtual FormattedValue GetValue()
        {
            // Decoding is delegated: the channel's decoder, the cached attributes, the item's
            // current value and the item itself all go to the converter.
            return _displayFormatConverter.Decode(Channel.DisplayFormatDecoder, Attributes, Item.Value, Item);
        }
        }
}
