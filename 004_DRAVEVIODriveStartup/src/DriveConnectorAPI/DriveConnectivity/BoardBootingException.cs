/*
 * A ConnectionException subtype that exposes a ChannelType string; only the class itself can
 * assign it.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    using System.Diagnostics.CodeAnalysis;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

    public class BoardBootingException : ConnectionException
    {
        public virtual string ChannelType { get; private set; }
    }
}
