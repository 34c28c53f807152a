/*
 * Restores a backup file onto a drive identified by channel and node, for a background worker.
 * DoWork checks the server and the file path, then looks the drive up again through the drive
 * service at run time. Only if that drive is connected does it resolve a RestoreBackup from the
 * Unity container and pass it the server, drive, path and BackgroundWorker. Every failed check
 * returns ProgressState.Failed.
 */
using Core.Common;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Unity;
using System;
using System.ComponentModel;

namespace FirmwareManager.Common.WorkHandlers
{
    public class RestoreWorkHandler : IWorkHandler
    {
        private readonly int channel;
        private readonly IDriveService driveService;
        private readonly int node;
        private readonly string restoreFileNamePath;
        private readonly IUnityContainer unityContainer;

        private bool disposedValue;
        private IServer server;

        public RestoreWorkHandler(int channel, int node, string restoreFileNamePath, IServer server, IDriveService driveService, IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer;
            this.restoreFileNamePath = restoreFileNamePath;
            this.channel = channel;
            this.node = node;
            this.server = server;
            this.driveService = driveService;
        }

        public BackgroundWorker BackgroundWorker { get; set; }

        public void Dispose()
        {
            Dispose(true);
        }

        public WorkHandlerResult DoWork()
        {
            if (server == null)
            {
                return ProgressState.Failed;
            }

            if (String.IsNullOrEmpty(restoreFileNamePath))
            {
                return ProgressState.Failed;
            }

            // The drive is fetched by channel and node when the work runs rather than held in a
            // field, so a missing drive service or an unknown drive both end in failure.
            IUiDrive drive = driveService?.GetDrive(channel, node);
            if (drive == null || drive.IsConnected == false)
            {
                return ProgressState.Failed;
            }

            var restoreBackup = unityContainer.Resolve<Core.Common.RestoreBackup>();
            return restoreBackup.Restore(server, drive, restoreFileNamePath, BackgroundWorker);
        }

        /// <summary>
        /// Clears the server and worker only once; a later DoWork then fails at the server check.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    server = null;
                    BackgroundWorker = null;
                }

                disposedValue = true;
            }
        }
    }
}
