namespace Core.Utils
{
    public enum RemoveDriveType
    {
        /// <summary>
        /// No drives removed; this is the default value.
        /// </summary>
        None,
        /// <summary>
        ///     Ethernet drives expired.
        /// </summary>
        Ethernet,
        /// <summary>
        ///     Https drives expired.
        /// </summary>
        Https
    }
}
