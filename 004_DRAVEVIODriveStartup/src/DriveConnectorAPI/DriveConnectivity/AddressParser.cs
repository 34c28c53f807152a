/*
 * Builds drive addresses. An info address comes from the channel's board identifier and a number,
 * placed into the InfoStart format string. A raw parameter string is parsed as an OPC address when
 * it is in that format, and as a drive address otherwise.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

    public static partial class AddressParser
    {
        public static IAddress CreateInfoAddress(IChannelInfo channel, int infoNumber)
        {
            return DriveAddress.Parse(string.Format(InfoStart, ((IChannelInfoBase)channel).ToBoardIdentifier(), infoNumber));
        }
        
        public static IAddress ParseParameter(string rawAddress)
        {
            return OpcAddress.IsInOpcAddressFormat(rawAddress) ? (IAddress)OpcAddress.Parse(rawAddress) : DriveAddress.Parse(rawAddress);
        }
    }
}
