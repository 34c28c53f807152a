namespace Core.Lib.UnicosLoader.NativeWrappers
{
    /// <summary>
    /// Possible level for progress messages
    /// </summary>
    public enum ProgressMessageLevel
    {
        /// <summary>
        /// Error messages only
        /// </summary>
        Error,
        
        /// <summary>
        /// Info messages only
        /// </summary>
        Info,
        
        /// <summary>
        /// All messages are logged
        /// </summary>
        Debug
    }
}
