/*
 * Holds bit positions 0 to 4, which DataloggerType shifts 1 by, so reordering the members changes
 * those flag values.
 */
namespace Core.Lib.BaseClass
{
    public enum DataloggerTypePosition
    {
        MonitorLogger,
        DataLogger,
        Psl2Logger,
        SmallDataLogger,
        FactoryLogger
    }
}
