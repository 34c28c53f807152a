namespace Core.Lib.Interface
{
    /// <summary>
    /// Program edition.
    /// </summary>
    public enum ProgramType
    {
        DriveComposerEntry,
        DriveComposerPro,
        // Editions the firmware manager tells apart.
        CcpExpert,
        Solution,
        FwManager
    }
}
