namespace Core.Lib.Interface
{
    /// <summary>
    /// Start-up mode given by the start-up file.
    /// </summary>
    public enum ABStartUpMode
    {
        ONLINE,
        OFFLINE,
        // Modes an AB start-up file selects (ABStartUpAttributes).
        Normal,
        Magnodrive
    }
}
