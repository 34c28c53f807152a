/*
 * Declares a less-than-or-equal comparison between two values given as strings.
 */
namespace EthernetScannerTool
{
    public interface IValueComparer
    {
        bool IsLessOrEqual(string lValue, string rValue);
    }
}
