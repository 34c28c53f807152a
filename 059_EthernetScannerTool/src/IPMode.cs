/*
 * Selects one of three IP modes, numbered 0 to 2: SingleIp, Range and Neta.
 */
namespace EthernetScannerTool
{
    public enum IPMode
    {
        SingleIp = 0,
        Range = 1,
        Neta = 2
    }
}
