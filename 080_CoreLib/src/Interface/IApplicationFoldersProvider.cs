namespace Core.Lib.Interface
{
    /// <summary>
    /// Paths of the application's document and program folders.
    /// </summary>
    public  interface IApplicationFoldersProvider
    {
        string ComposerDocuments { get; }

        /// <summary>The composer's folder under the common application data (the firmware manager's packages).</summary>
        string ComposerCommonApplicationData { get; }

        string DriveWareDocuments { get; }

        string ProgramFilesX86DriveWare { get; }

        string PublicDocumentsComposer { get; }

        string PublicDocumentsDriveWare { get; }
    }
}
