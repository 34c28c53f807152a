namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// AlreadyCreated means an existing backup is reused rather than creating another.
    /// </summary>
    public enum BackupCreationDecision
    {
        DoNotCreate,

        Create,

        AlreadyCreated,
        // Not decided yet (the backup converters hide what depends on the decision).
        Pending
    }
}
