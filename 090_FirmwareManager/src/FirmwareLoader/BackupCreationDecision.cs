namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Whether a parameter backup is to be made, or already exists.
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
