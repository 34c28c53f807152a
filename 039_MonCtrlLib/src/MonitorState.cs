namespace MonCtrlLib
{
    /// <summary>
    /// Describes the monitor state
    /// </summary>
    public enum MonitorState
    {
        /// <summary>
        /// Idle
        /// </summary>
        idle,
        
        /// <summary>
        /// Running
        /// </summary>
        running,
        
        /// <summary>
        /// Paused
        /// </summary>
        paused,
        
        /// <summary>
        /// Stopped
        /// </summary>
        stopped
    }
}
