/*
 * Restores a drive's parameters from a file through a RestoreBackup object obtained from the Unity
 * container. The drive is not held directly: DoWork looks it up by channel and node through the
 * drive service. It fails unless the path is non-empty and the drive service, server and drive are
 * present, and the drive is connected. The restore receives the BackgroundWorker set by the
 * caller, and its result is converted to a WorkHandlerResult.
 */
namespace FirmwareManager.Common.WorkHandlers
{
    using System;
    using System.ComponentModel;
    using Core.Common;
    using Core.Lib.Interface;
    using Unity;

    public class RestoreWorkHandler : IWorkHandler, IDisposable
    {
        private readonly int channel;
        private readonly IDriveService driveService;
        private readonly int node;
        private readonly string restoreFileNamePath;
        private readonly IUnityContainer unityContainer;
        private bool disposed;
        private IServer server;

        public RestoreWorkHandler(
            int channel,
            int node,
            string restoreFileNamePath,
            IServer server,
            IDriveService driveService,
            IUnityContainer unityContainer)
        {
             this.channel = channel;
            this.node = node;
            this.restoreFileNamePath = restoreFileNamePath;
            this.server = server;
            this.driveService = driveService;
            this.unityContainer = unityContainer;
        }

        public BackgroundWorker BackgroundWorker { get; set; }

        public void Dispose()
        {
            this.Dispose(true);
        }

        public WorkHandlerResult DoWork()
        {
            if (string.IsNullOrEmpty(this.restoreFileNamePath) || this.driveService == null || this.server == null)
            {
                return (WorkHandlerResult)ProgressState.Fail;
            }

            // The drive is fetched when the work runs rather than at construction, so its
            // connection state is checked at that moment.
            var drive = this.driveService.GetDrive(this.channel, this.node);
            if (drive == null)
            {
                return (WorkHandlerResult)ProgressState.Fail;
            }

            if (!drive.IsConnected)
            {
                return (WorkHandlerResult)ProgressState.Fail;
            }

            // RestoreBackup is resolved from the container on each DoWork call rather than kept in
            // a field.
            return (WorkHandlerResult)this.unityContainer.Resolve<RestoreBackup>().Restore(this.server, drive, this.restoreFileNamePath, this.BackgroundWorker);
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
                // Only server and the worker are cleared. A later DoWork returns Fail at the first
                // check because server is null.
                this.server = null;
                this.BackgroundWorker = null;
            }

            this.disposed = true;
        }
    }
}
