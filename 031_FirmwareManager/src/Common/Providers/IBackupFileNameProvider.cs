/*
 * Holds a backup's type, directory, file name and full path as bindable properties. SetDefaultPath
 * takes a drive to base the default on, and SelectPath lets the path be chosen anew.
 */
using System.ComponentModel;
using Core.Lib.Interface;

namespace FirmwareManager.Common.Providers
{
    public enum BackupType
    {
        ParametersBackup,
        SafetyBackup,
    };

    public interface IBackupFileNameProvider : INotifyPropertyChanged
    {
        BackupType BackupType { get; set; }

        string Directory { get; set; }

        string FileName { get; set; }

        string Path { get; set; }

        void SelectPath();

        void SetDefaultPath(IDrive drive);
    }
}
