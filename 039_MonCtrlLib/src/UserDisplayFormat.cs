namespace MonCtrlLib
{
    /// <summary>
    /// Contains the formats available for display
    /// </summary>
    public enum UserDisplayFormat
    {
        /// <summary>
        /// Default format
        /// </summary>
        default_format,
        
        /// <summary>
        /// Hexa format
        /// </summary>
        hexa_format,
        
        /// <summary>
        /// Float format
        /// </summary>
        float_format,
        
        /// <summary>
        /// Binary format
        /// </summary>
        binary_format
    }
}
