/*
 * Holds timeout defaults and bounds: master values in seconds, common values in milliseconds.
 */
namespace EthernetScannerTool
{
    public static class Timeouts
    {
        public const int MasterDefaultSec = 1;
        public const int MasterMinimumSec = 1;
        public const int MasterMaximumSec = 1800;    

        public const int CommonDefaultMs = 1;
        public const int CommonMinimumMs = 1;       
        /// <summary>
        /// 30 * 60 * 1000 = 1,800,000 ms, which equals MasterMaximumSec's 1800 seconds.
        /// </summary>
        public const int CommonMaximumMs = 30 * 60 * 1000;
    }
}
