/*
 * Gives each HTTP timeout kind an index from 0 to 4. The explicit values, not the declaration
 * order, set each position.
 */
namespace EthernetScannerTool
{
    public enum HttpTimeoutValuePosition
    {
        Resolve = 2,
        Connect = 1,
        InitialRequest = 3,
        KeepAlive = 0,
        MasterSession = 4
    }
}
