namespace MonCtrlLib
{
    /// <summary>
    /// Describes start/stop conditions
    /// </summary>
    public enum StartStopCondition
    {
        /// <summary>
        /// By hand
        /// </summary>
        byHand,
        
        /// <summary>
        /// By time
        /// </summary>
        byTime
    }
}
