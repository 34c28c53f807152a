/*
 * Runs a safety backup of one drive as a background work step. DoWork checks its inputs in order
 * and returns Warning at the first missing one. It then deletes any file already at the target
 * path, reports progress at 50 and 100 through the assigned BackgroundWorker, and maps the
 * creator's boolean result to Default or Warning. BackgroundWorker must be set before DoWork gets
 * past the checks.
 */
using System;
using System.IO.Abstractions;
using System.ComponentModel;

using Core.Common;
using Core.Lib.Interface;
using Core.Safety;

using FirmwareManager.Common.Providers;

namespace FirmwareManager.Common.WorkHandlers
{
    internal class SafetyBackupWorkHandler : IWorkHandler, IDisposable
    {
        private readonly ISafetyBackupCreator BackupCreator;
        private readonly IBackupFileNameProvider BackupFileName;
        private readonly IDrive Drive;
        private readonly IFileSystem FileSystem;
        private readonly IServer Server;

        private BackgroundWorker _backgroundWorker;

        public SafetyBackupWorkHandler(
            IDrive drive,
            IServer server,
            ISafetyBackupCreator backupCreator,
            IBackupFileNameProvider backupFileName,
            IFileSystem fileSystem)
        {
            Drive = drive;
            Server = server;
            BackupCreator = backupCreator;
            BackupFileName = backupFileName;
            FileSystem = fileSystem;
        }

        public BackgroundWorker BackgroundWorker
        {
            get { return _backgroundWorker; }
            set { _backgroundWorker = value; }
        }

        /// <summary>
        /// Holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        public WorkHandlerResult DoWork()
        {
            if (Server == null)
            {
                return (WorkHandlerResult)ProgressState.Warning;
            }

            if (Drive == null || !Drive.IsConnected)
            {
                return (WorkHandlerResult)ProgressState.Warning;
            }

            if (BackupFileName == null)
            {
                return (WorkHandlerResult)ProgressState.Warning;
            }

            // This is safe to call only because Server and Drive were null-checked above. No
            // parameter source for the drive's channel and node ends the work with Warning.
            if (Server.GetParameterSource(Drive.Channel, Drive.DriveNode) == null)
            {
                return (WorkHandlerResult)ProgressState.Warning;
            }

            if (string.IsNullOrEmpty(BackupFileName.Path))
            {
                return (WorkHandlerResult)ProgressState.Warning;
            }

            // Removes a stale file so the creator writes to an empty path.
            if (FileSystem.File.Exists(BackupFileName.Path))
            {
                FileSystem.File.Delete(BackupFileName.Path);
            }

            // The BackgroundWorker must be set by now and must allow progress reports, or this
            // call throws.
            BackgroundWorker.ReportProgress(50);

            bool saved = BackupCreator.CreateBackup(Drive, BackupFileName.Path);

            BackgroundWorker.ReportProgress(100);

            // True becomes Default and false becomes Warning, cast to WorkHandlerResult like the
            // early returns.
            return (WorkHandlerResult)(saved ? ProgressState.Default : ProgressState.Warning);
        }
    }
}
