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
        FwManager,
        // The panel program, whose backups Core reads unlocked.
        Panel,
        // The program whose start screen the usage analytics reports under its own name.
        TNT
    }
}
