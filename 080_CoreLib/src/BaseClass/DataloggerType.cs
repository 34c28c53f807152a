using System;

namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Each flag's bit comes from DataloggerTypePosition: MonitorLogger 1, DataLogger 2, Psl2Logger
    /// 4, SmallDataLogger 8, FactoryLogger 16; Filter, Scope and RealTimeMonitoringType follow them;
    /// All is every one of them.
    /// </summary>
    [Flags]
    public enum DataloggerType
    {
        None = 0x0000,
        MonitorLogger = (1 << (int)DataloggerTypePosition.MonitorLogger),
        DataLogger = (1 << (int)DataloggerTypePosition.DataLogger),
        Psl2Logger = (1 << (int)DataloggerTypePosition.Psl2Logger),
        SmallDataLogger = (1 << (int)DataloggerTypePosition.SmallDataLogger),
        FactoryLogger = (1 << (int)DataloggerTypePosition.FactoryLogger),
        Filter = 1 << 5,
        Scope = 1 << 6,
        RealTimeMonitoringType = 1 << 7,
        All = MonitorLogger | DataLogger | Psl2Logger | SmallDataLogger | FactoryLogger | Filter | Scope | RealTimeMonitoringType,
    }
}
