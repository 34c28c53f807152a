namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Read always reads, ReadOnce reads only once, Write writes, Static does nothing with the
    /// drive.
    /// </summary>
    public enum ControlMode
    {
        Read,
        ReadOnce,
        Write,
        Static,
        NotSet
    }
}
