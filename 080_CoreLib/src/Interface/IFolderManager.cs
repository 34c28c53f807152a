/*
 * Disposable helper for file-system folders that covers existence checks, folder creation,
 * directory cleaning, path resolution and file open dialogs.
 */
namespace Core.Lib.Interface {
    using System;

    public interface IFolderManager : IDisposable {
        #region Public Methods

        bool CheckFileExistInFolder(string path);

        bool ChecksFolderExistOrCreateFolder(string path);

        void CleanDirectory(string path);

        string GetPathForFile(string path);

        string GetPathForManyFile();

        string GetPathForSingleFiles(string path);

        string OpenFileDialog();

        /// <summary>
        /// The parameterless overload takes no directory, filter or extension, while this one lets
        /// the caller set all three.
        /// </summary>
        string OpenFileDialog(string initialDirectory, string filter, string defaultExtension);

        #endregion Public Methods
    }
}
