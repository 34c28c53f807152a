namespace Core.Lib.Interface
{
    /// <summary>
    /// Start-up mode given by the start-up file.
    /// </summary>
    public enum ABStartUpMode
    {
        ONLINE,
        OFFLINE
    }
}
