namespace Core.Lib.BaseClass
{
    /// <summary>
    /// Datalogger commands
    /// </summary>
    public enum DataloggerCommand
    {
        /// <summary>
        /// Values are implicit from 0, so inserting a member shifts all later commands.
        /// </summary>
        Reset,
        Start,
        Stop,
        Trigger,
        SaveConfig,
        FillAndStore,
        Abort,
        StopDataLogger,
        ClearDataLogger
    }
}
