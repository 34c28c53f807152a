namespace Core.Lib.Interface
{
    /// <summary>
    /// Item types for reads; Enumerated items have named values.
    /// </summary>
    public enum ItemType
    {
        Analog,
        Enumerated,
        NoEnumerated
    }
}
