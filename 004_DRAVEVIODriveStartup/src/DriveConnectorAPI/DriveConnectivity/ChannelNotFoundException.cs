/*
 * Connection exception whose translated message names the channel type, which is also kept in
 * ChannelType for callers.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    using System.Diagnostics.CodeAnalysis;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

    public class ChannelNotFoundException : ConnectionException
    {
        public ChannelNotFoundException(string channelType)
            : base(string.Format(Translator.Translate("Channel {0} was not found."), channelType))
        {
            ChannelType = channelType;
        }

        public virtual string ChannelType { get; private set; }
    }
}
