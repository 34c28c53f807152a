namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Each value is a single distinct bit, from 0x1 to 0x800000, so values can be combined with OR
    /// even though the enum is not marked Flags.
    /// </summary>
    public enum TriggerType
    {
        /// <summary>
        /// None is 0, which is also the default value.
        /// </summary>
        None = 0x0000,
        Fault = 0x0001,
        Warning = 0x0002,
        Limit = 0x0004,
        RisingEdge = 0x0008,
        FallingEdge = 0x0010,
        External_1 = 0x0020,
        SampleCount = 0x0040,
        UserFired = 0x0080,
        External_2 = 0x0100,
        External_3 = 0x0200,
        External_4 = 0x0400,
        Disabled = 0x0800,
        Event = 0x1000,
        AboveLevel = 0x2000,
        BelowLevel = 0x4000,
        EqualToLevel = 0x8000,
        AndMaskPattern = 0x10000,
        InsideWindow = 0x20000,
        OutsideWindow = 0x40000,
        // The data logger settings' kinds that no member above means (038 TriggerSettingsViewModel).
        ON = 0x80000,
        OFF = 0x100000,
        P2P = 0x200000,
        AuxFaultBit = 0x400000,
        // The data logger screen's trigger on an AND of events (058 DataloggerView), which no member above means.
        AndEvent = 0x800000
    }
}
