namespace MonCtrlLib
{
    /// <summary>
    /// Describes what's the direction of the trigger
    /// </summary>
    public enum TriggerDirection
    {
        /// <summary>
        /// From high to low
        /// </summary>
        FromHighToLow,
        
        /// <summary>
        /// From low to high
        /// </summary>
        FromLowToHigh
    }
}
