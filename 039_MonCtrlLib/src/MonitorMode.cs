namespace MonCtrlLib
{
    /// <summary>
    /// Describes which data type will be monitored
    /// </summary>
    public enum MonitorMode
    {
        /// <summary>
        /// On-line data
        /// </summary>
        OnLineData,

        /// <summary>
        /// From monitor file
        /// </summary>
        FileData,

        /// <summary>
        /// From datalogger
        /// </summary>
        LoggerData
    }
}
