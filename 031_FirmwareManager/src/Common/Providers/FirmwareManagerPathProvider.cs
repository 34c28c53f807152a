/*
 * Builds backup file paths inside a FirmwareManager folder under the application's
 * ComposerDocuments folder, creating that folder once during construction. The BackupType property
 * holds state that picks the file extension, so set it before asking for a name. Both
 * GetBackupFileName overloads fall back to a fixed safety-backup base name and hand the folder,
 * base name and extension to the file name generator.
 */
using System;
using System.IO.Abstractions;

using Core.Lib.Files;
using Core.Lib.Interface;


namespace FirmwareManager.Common.Providers
{
    internal class FirmwareManagerPathProvider : IFirmwareManagerPathProvider
    {
        private readonly string FirmwareManagerFolder;

        private readonly IFileNameGenerator FileNameGenerator;
        private readonly IFileSystem _fileSystem;
        private readonly ICustomLogger _logger;

        /// <summary>
        /// Starts as default(BackupType). The extension is read from it each time a name is
        /// requested, not when it is set.
        /// </summary>
        private BackupType _backupType = default;

        public FirmwareManagerPathProvider(
            ICustomLogger logger,
            IFileSystem fileSystem,
            IApplicationFoldersProvider applicationFoldersProvider,
            IFileNameGenerator fileNameGenerator)
        {
            _logger = logger;
            _fileSystem = fileSystem;

            FileNameGenerator = fileNameGenerator;

            FirmwareManagerFolder = fileSystem.Path.Combine(
                applicationFoldersProvider.ComposerDocuments,
                nameof(FirmwareManager));

            // If creation fails, the exception is swallowed and the provider is still built, so a
            // missing folder only shows up when a backup is written.
            EnsureDirectoryExists(FirmwareManagerFolder);
        }

        public BackupType BackupType
        {
            get { return _backupType; }
            set { _backupType = value; }
        }

        public string GetBackupFileName(IDrive drive)
        {
            string fileNamePart;

            if (drive != null && !string.IsNullOrEmpty(drive.Name))
            {
                fileNamePart = drive.Name;
            }
            else
            {
                fileNamePart = "FirmwareManagerSafetyBackup";
            }

            // Uses local time. For example, a drive named Axis1 gives the base name Axis1_
            // followed by the eight-digit yyyyMMdd date.
            return GetBackupFileName($"{fileNamePart}_{DateTime.Now.ToString("yyyyMMdd")}");
        }

        public string GetBackupFileName(string fileNamePart)
        {
            if (string.IsNullOrEmpty(fileNamePart))
            {
                fileNamePart = "FirmwareManagerSafetyBackup";
            }
            
            // The generator picks a free name in the folder. The extension comes from the current
            // BackupType.
            return FileNameGenerator.GetNextAvailableFileName(
                FirmwareManagerFolder,
                fileNamePart,
                GetTheExtensionBasedOnBackupType(),
                0);
        }

        public string GetTheExtensionBasedOnBackupType()
        {
            BackupType backupType = BackupType;

            switch (backupType)
            {
                case BackupType.BackupFromCP3:
                    return FileConstants.EpqFileExtension;
                case BackupType.SafetyBackup:
                    return FileConstants.PfzuFileExtension;
                // Any type matched by neither case still gets the Epq extension, so a name is
                // always returned. The debug log marks the case.
                default:
                    _logger.Debug("We are not able to specify a backup file extension because the backup type shows as unspecified.");
                    return FileConstants.EpqFileExtension;
            }
        }

        private void EnsureDirectoryExists(string path)
        {
            // An empty path or an existing folder needs no work.
            if (string.IsNullOrEmpty(path) || _fileSystem.Directory.Exists(path))
            {
                return;
            }

            try
            {
                // Every exception is ignored, including access or invalid-path errors.
                _fileSystem.Directory.CreateDirectory(path);
            }
            catch
            {
                // ignored
            }
        }
    }
}
