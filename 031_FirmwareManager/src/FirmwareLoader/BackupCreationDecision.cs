namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// AlreadyCreated means an existing backup is reused rather than creating another.
    /// </summary>
    public enum BackupCreationDecision
    {
        DoNotCreate,

        Create,

        AlreadyCreated
    }
}
