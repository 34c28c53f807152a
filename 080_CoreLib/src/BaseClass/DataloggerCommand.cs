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
        ClearDataLogger,
        // The data logger module sends these around stopping a DICO logger.
        StartTriggering,
        StopTriggering,
        // The data logger module sends this before it reads a logger's recorded data.
        Read
    }
}
