/*
 * Creates a zip backup of a connected drive's parameters held on a server. DoWork checks the
 * server, the drive, its connection state and the file-name provider. It then asks the server for
 * the drive's parameter source by channel and node, removes any file already at the target path,
 * and delegates to the backup creator with the BackgroundWorker set by the caller. A failed check
 * returns a Fail result before the file system is touched.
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
    public class BackupWorkHandler : IWorkHandler, IDisposable
    {
        private bool disposed;
        private readonly IBackupCreator backupCreator;
        private readonly IBackupFileNameProvider backupParameterFileName;
        private IDrive drive;
        private readonly IFileSystem fileSystem;
        private IServer server;

        public BackupWorkHandler(
            IDrive drive,
            IServer server,
            IBackupCreator backupCreator,
            IBackupFileNameProvider backupParameterFileName,
            IFileSystem fileSystem)
        {
            this.backupCreator = backupCreator;
            this.backupParameterFileName = backupParameterFileName;
            this.drive = drive;
            this.fileSystem = fileSystem;
            this.server = server;
        }

        public BackgroundWorker BackgroundWorker { get; set; }

        public void Dispose()
        {
            this.Dispose(true);
        }

        public WorkHandlerResult DoWork()
        {
            string path;
            if (this.server == null)
            {
                return (WorkHandlerResult)ProgressState.Fail;
            }

            if (this.drive == null || !this.drive.IsConnected || this.backupParameterFileName == null)
            {
                return (WorkHandlerResult)ProgressState.Fail;
            }

            // Channel and DriveNode are read only after the null and connection checks above, so
            // drive is non-null here.
            var parameterSource = this.server.GetParameterSource(this.drive.Channel, this.drive.DriveNode);
            if (parameterSource == null)
            {
                return (WorkHandlerResult)ProgressState.Fail;
            }

            path = this.backupParameterFileName.Path;
            if (string.IsNullOrEmpty(path))
            {
                return (WorkHandlerResult)ProgressState.Fail;
            }

            // An existing file at the target path is deleted first, so the backup creator writes
            // to a path with no prior file.
            if (this.fileSystem.File.Exists(path))
            {
                this.fileSystem.File.Delete(path);
            }

            // The creator's return value is converted to WorkHandlerResult; BackgroundWorker may
            // still be null if the caller never set it.
            return (WorkHandlerResult)this.backupCreator.BackupParametersToZip(this.server, parameterSource, path, this.BackgroundWorker);
        }

        /// <summary>
        /// Actual Dispose implementation.
        /// </summary>
        /// <param name="disposing">Indicating whether disposing, or called by finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // Only drive, server and the worker are released. After disposal DoWork returns
                // Fail at the server check because server is null.
                this.drive = null;
                this.server = null;
                this.BackgroundWorker = null;
            }

            this.disposed = true;
        }
    }
}
