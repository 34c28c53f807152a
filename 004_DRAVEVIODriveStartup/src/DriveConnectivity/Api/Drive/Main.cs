namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    /// <summary>
    /// Patterns of the OPC board identifiers ("64/2": channel/node).
    /// </summary>
    public static class Main
    {
        public static class DriveConnectivityRegexes
        {
            public const string OPCBoardChannelNodeString = @"^\s*(?<channel>\d+)\s*/\s*(?<node>\d+)\s*$";
        }
    }
}
