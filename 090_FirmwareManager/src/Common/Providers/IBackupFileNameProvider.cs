using Core.Lib.Interface;
using System.ComponentModel;

namespace FirmwareManager.Common.Providers
{
    public interface IBackupFileNameProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// The backup type sets the default file name and its extension.
        /// </summary>
        BackupType BackupType { get; set; }
        /// <summary>
        /// Gets/sets a directory path where parameter log would be saved
        /// </summary>
        string Directory { get; set; }
        /// <summary>
        /// Gets/sets a file name of parameter log file
        /// </summary>
        string FileName { get; set; }
        /// <summary>
        /// Gets/sets a path to save parameter log file
        /// </summary>
        string Path { get; set; }

        // Methods

        /// <summary>
        /// Open dialog window for user to select where backup file should be saved
        /// </summary>
        void SelectPath();

        /// <summary>
        /// Set <see cref="Path"/> to default program path, started with given <see cref="BackupType"/>
        /// </summary>
        /// <param name="drive">Drive connected with drive identification</param>
        void SetDefaultPath(IUiDrive drive);
    }
}
