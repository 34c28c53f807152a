namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Read always reads, ReadOnce reads only once, Write writes, Static does nothing with the
    /// drive; a Hidden component is not shown (nor reported).
    /// </summary>
    public enum ControlMode
    {
        Read,
        ReadOnce,
        Write,
        Static,
        NotSet,
        Hidden
    }
}
