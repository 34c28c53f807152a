/*
 * Runs a safety backup of one drive to a file as a background work step. DoWork checks the server,
 * the drive connection, the file name provider, the drive's parameter source and the path. It then
 * deletes any file already at the path, calls the backup creator and reports progress 50 and 100
 * on BackgroundWorker, which must be assigned before DoWork runs.
 */
using Core.Common;
using Core.Lib.Interface;
using Core.Safety;
using FirmwareManager.Common.Providers;
using System;
using System.ComponentModel;
using System.IO.Abstractions;

namespace FirmwareManager.Common.WorkHandlers
{
    internal class SafetyBackupWorkHandler : IWorkHandler, IDisposable
    {
        private readonly ISafetyBackupCreator backupCreator;
        private readonly IBackupFileNameProvider backupFileName;
        private readonly IUiDrive drive;
        private readonly IFileSystem fileSystem;
        private readonly IServer server;

        public SafetyBackupWorkHandler(IUiDrive drive, IServer server, ISafetyBackupCreator backupCreator,
            IBackupFileNameProvider backupFileName, IFileSystem fileSystem)
        {
            this.drive = drive;
            this.server = server;
            this.backupCreator = backupCreator;
            this.backupFileName = backupFileName;
            this.fileSystem = fileSystem;
        }

        public BackgroundWorker BackgroundWorker { get; set; }

        public void Dispose()
        {
        }

        public WorkHandlerResult DoWork()
        {
            if (server == null)
            {
                // ProgressState values convert implicitly to WorkHandlerResult. Every precondition
                // failure returns Failed before the file system is touched.
                return ProgressState.Failed;
            }

            if (drive == null || !drive.IsConnected)
            {
                return ProgressState.Failed;
            }

            if (backupFileName == null)
            {
                return ProgressState.Failed;
            }
            else if (server.GetParameterSource(drive.Channel, drive.DriveNode) == null || string.IsNullOrEmpty(backupFileName.Path))
            {
                return ProgressState.Failed;
            }

            // Any file already at the path is removed before the backup starts. If the creator
            // then fails, that file stays removed.
            if (fileSystem.File.Exists(backupFileName.Path))
            {
                fileSystem.File.Delete(backupFileName.Path);
            }

            BackgroundWorker.ReportProgress(50);
            bool result = backupCreator.CreateBackup(drive, backupFileName.Path);
            BackgroundWorker.ReportProgress(100);

            return result ? ProgressState.Succeeded : ProgressState.Failed;
        }
    }
}
