namespace Core.Lib.Interface
{
    /// <summary>
    /// Program edition.
    /// </summary>
    public enum ProgramType
    {
        DriveComposerEntry,
        DriveComposerPro
    }
}
