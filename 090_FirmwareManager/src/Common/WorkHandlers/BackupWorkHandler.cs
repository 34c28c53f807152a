/*
 * Runs a parameter backup of one connected drive into a zip file for a background worker. DoWork
 * checks the server, the drive connection and the backup file name provider, then asks the server
 * for the drive's parameter source and requires a non-empty target path. It deletes any file
 * already at that path and then hands the server, source, path and assigned BackgroundWorker to
 * the backup creator. Every failed check returns ProgressState.Failed, which converts implicitly
 * to a WorkHandlerResult.
 */
using Core.Backup;
using Core.Common;
using Core.Lib.Interface;
using FirmwareManager.Common.Providers;
using System;
using System.ComponentModel;
using System.IO.Abstractions;

namespace FirmwareManager.Common.WorkHandlers
{
    public class BackupWorkHandler : IWorkHandler
    {
        private IBackupCreator backupCreator;

        private IBackupFileNameProvider backupParameterFileName;

        private bool disposedValue;

        private IUiDrive drive;

        private IFileSystem fileSystem;

        private IServer server;

        public BackupWorkHandler
        (
            IUiDrive drive, IServer server, IBackupCreator backupCreator,
            IBackupFileNameProvider backupParameterFileName, IFileSystem fileSystem
        )
        {
            this.drive = drive;
            this.server = server;
            this.backupCreator = backupCreator;
            this.backupParameterFileName = backupParameterFileName;
            this.fileSystem = fileSystem;
        }

        public BackgroundWorker BackgroundWorker { get; set; }

        public void Dispose()
        {
            Dispose(true);
        }

        public WorkHandlerResult DoWork()
        {
            // Dispose also sets server to null, so calling DoWork on a disposed handler fails here
            // instead of throwing.
            if (server == null)
            {
                return ProgressState.Failed;
            }

            // The comparison with true treats a null drive and a disconnected drive alike, and
            // both end in failure.
            if (drive?.IsConnected != true)
            {
                return ProgressState.Failed;
            }

            if (backupParameterFileName == null)
            {
                return ProgressState.Failed;
            }

            var source = server.GetParameterSource(drive.Channel, drive.DriveNode);
            if (source == null || String.IsNullOrEmpty(backupParameterFileName.Path))
            {
                return ProgressState.Failed;
            }

            // A file already at the target path is deleted before the backup creator writes there.
            if (fileSystem.File.Exists(backupParameterFileName.Path))
            {
                fileSystem.File.Delete(backupParameterFileName.Path);
            }

            return backupCreator.BackupParametersToZip(server, source, backupParameterFileName.Path, BackgroundWorker);
        }

        /// <summary>
        /// Clears the drive, server and worker references only once; the flag makes repeated
        /// Dispose calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    drive = null;
                    server = null;
                    BackgroundWorker = null;
                }

                disposedValue = true;
            }
        }
    }
}
