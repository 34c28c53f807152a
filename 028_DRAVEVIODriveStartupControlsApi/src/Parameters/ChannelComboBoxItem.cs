/*
 * Wraps an IChannelInfo so that its display text comes from ToString.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;


namespace DRAVEVIO.DriveStartup.Controls.Api.Parameters
{
    public class ChannelComboBoxItem
    {
        public ChannelComboBoxItem(IChannelInfo channell)
        {
            ChannelInfo = channell;
        }

        public IChannelInfo ChannelInfo { get; private set; }

        public override string ToString()
        {
            // A null channel gives an empty string; otherwise the channel's Name is used, falling
            // back to its board identifier when Name is null or empty.
            return ChannelInfo != null ? !string.IsNullOrEmpty(ChannelInfo.Name) ? ChannelInfo.Name :  ToBoardIdentifier() : "";
                      
        }

        private string ToBoardIdentifier()
        {
            return ChannelInfo.ToBoardIdentifier();
        }
    }
}
