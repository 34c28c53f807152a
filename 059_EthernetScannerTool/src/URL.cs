/*
 * Holds one URL entry's four ini values as text; the constructor defaults fill in keys that
 * RemoveUrlList does not find.
 */
namespace EthernetScannerTool
{
    public class URL
    {
        // Channel Nr NO_CHECK_CHANNEL=-1
        public string ChannelNr;

        // URL Address
        public string Ip;

        public string NoCheck;

        public string UseAnyway;

        public URL()
        {
            ChannelNr = "-1";
            NoCheck = "1";
            UseAnyway = "1";
        }
    }
}
