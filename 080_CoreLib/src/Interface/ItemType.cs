namespace Core.Lib.Interface
{
    /// <summary>
    /// Item types for reads; Enumerated items have named values.
    /// </summary>
    public enum ItemType
    {
        Analog,
        Enumerated,
        NoEnumerated,
        // Item kinds the parameter browser's adapters read (Core): ACS800 items,
        Source,
        Other,
        Real,
        // ACSX80 items,
        P_Signal,
        P_ReadOnly,
        P_Param,
        // Garrotro items.
        Datalink,
        Cmd,
        Par
    }
}
