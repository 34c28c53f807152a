namespace Core.Utils
{
    /// <summary>
    ///     Enumerations to define datainfo type separately.
    /// </summary>
    public enum DataInfo
    {
        /// <summary>
        /// Values are explicit codes, not consecutive; do not renumber them.
        /// </summary>
        I32 = 4,
        I16 = 5,
        U32 = 8,
        U16 = 10,
    }
}
