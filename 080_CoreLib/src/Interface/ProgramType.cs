namespace Core.Lib.Interface
{
    /// <summary>
    /// Program edition.
    /// </summary>
    public enum ProgramType
    {
        DriveComposerEntry,
        DriveComposerPro,
        // The panel program, whose backups Core reads unlocked.
        Panel
    }
}
