namespace ExternalApi.Enums
{
    /// <summary>
    /// OpcItemType
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// OpcATDT_Analog
        /// </summary>
        Analog = 0,

        /// <summary>
        /// OpcATDT_Enumerated
        /// </summary>
        Enumerated = 1,

        /// <summary>
        /// OpcATDT_NoEnum
        /// </summary>
        NoEnumerated = 2
    }
}
