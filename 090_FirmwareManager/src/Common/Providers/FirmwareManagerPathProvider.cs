/*
 * Builds unique backup file names in a FirmwareManager\Backups folder under ComposerDocuments,
 * which the constructor creates if it is missing. A name combines the drive name with a local
 * timestamp and takes its extension from the BackupType property, so BackupType must be set before
 * a name is requested.
 */
using Core.Lib.Files;
using Core.Lib.Interface;
using System;
using System.IO.Abstractions;

namespace FirmwareManager.Common.Providers
{
    internal class FirmwareManagerPathProvider : IFirmwareManagerPathProvider
    {
        private const string backupFolderPath = @"FirmwareManager\Backups";
        private const string defaultBackupName = "BackupData";
        private const uint filenameStartingIndex = 0;
        private const string separator = "_";
        private readonly string backupsFolder;
        private readonly IFileNameGenerator fileNameGenerator;
        private readonly IFileSystem fileSystem;
        private readonly ICustomLogger logger;

        public FirmwareManagerPathProvider(ICustomLogger logger, IFileSystem fileSystem, IApplicationFoldersProvider applicationFoldersProvider, IFileNameGenerator fileNameGenerator)
        {
            this.logger = logger;
            this.fileSystem = fileSystem;
            this.fileNameGenerator = fileNameGenerator;

            // Any error while creating the directory is swallowed inside CreateIfNotExist, so
            // construction does not throw for that reason.
            backupsFolder = fileSystem.Path.Combine(applicationFoldersProvider.ComposerDocuments, backupFolderPath);
            CreateIfNotExist(backupsFolder);
        }

        public BackupType BackupType { get; set; }

        public string GetBackupFileName(IUiDrive drive)
        {
            // A null drive, or a drive without a name, falls back to BackupData. The name part is
            // that name, an underscore, then local time as yyyy-MM-dd-HH-mm-ss, for example Pump_
            // followed by the six date and time fields.
            var filename = drive == null || string.IsNullOrEmpty(drive.Name) ? defaultBackupName : drive.Name;

            var fileNamePart = string.Join(separator, filename, DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));
            return GetBackupFileName(fileNamePart);
        }

        public string GetBackupFileName(string fileNamePart)
        {
            if (string.IsNullOrEmpty(fileNamePart))
            {
                fileNamePart = defaultBackupName;
            }

            var extension = GetTheExtensionBasedOnBackupType();
            // The generator receives the backups folder, the name part, the extension and starting
            // index 0, and returns the next available file name there.
            return fileNameGenerator.GetNextAvailableFileName(backupsFolder, fileNamePart, extension, filenameStartingIndex);
        }

        /// <summary>
        /// Any BackupType other than the two handled values is logged and falls back to
        /// dcparamsbak.
        /// </summary>
        public string GetTheExtensionBasedOnBackupType()
        {
            switch (this.BackupType)
            {
                case BackupType.ParametersBackup: return "dcparamsbak";
                case BackupType.SafetyBackup: return "dcsafety";
                default:
                    logger.Debug("FirmwareManagerPathProvider.GetTheExtensionBasedOnBackupType - Backup type was not handled, default dcparamsbak have been chosen.");
                    return "dcparamsbak";
            }
        }

        private void CreateIfNotExist(string path)
        {
            if (string.IsNullOrEmpty(path) || fileSystem.Directory.Exists(path))
            {
                return;
            }

            try
            {
                fileSystem.Directory.CreateDirectory(path);
            }
            catch
            {
            }
        }
    }
}
