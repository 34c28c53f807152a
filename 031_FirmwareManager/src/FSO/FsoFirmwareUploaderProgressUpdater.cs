/*
 * Holds the upload progress counter shared with the file writer and forwards progress messages to
 * an optional BackgroundWorker. Wait advances the counter one unit per sleep interval until a
 * target is reached or its token is cancelled, reporting each step.
 */
using System.ComponentModel;
using System.Threading;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    internal class FsoFirmwareUploaderProgressUpdater : IFsoFirmwareUploaderProgressUpdater
    {
        private readonly ICustomLogger _logger;
        private BackgroundWorker _backgroundWorker;
        private int _currentProgress;

        public FsoFirmwareUploaderProgressUpdater(ICustomLogger logger)
        {
            this._logger = logger;
        }

        public BackgroundWorker BackgroundWorker
        {
            get { return this._backgroundWorker; }
            set { this._backgroundWorker = value; }
        }

        public int CurrentProgress
        {
            get { return this._currentProgress; }
            set { this._currentProgress = value; }
        }

        public void FinishProgress(string message)
        {
            this.CurrentProgress = 100;
            this.UpdateProgressMessage(message);
        }

        public void UpdateProgressMessage(string message)
        {
            // Reports are silently dropped, without the debug log, unless a worker is set, has
            // progress reporting enabled and is running.
            if (this.BackgroundWorker == null || !this.BackgroundWorker.WorkerReportsProgress || !this.BackgroundWorker.IsBusy)
            {
                return;
            }

            this.BackgroundWorker.ReportProgress(this.CurrentProgress, message);
            this._logger.Debug($"FsoFileWriter progress update: {this.CurrentProgress}, message {message}");
        }

        public void Wait(int totalProgress, int timeout, string message, CancellationToken token)
        {
            var endAt = this.CurrentProgress + totalProgress;

            // Because this is a do-while, at least one sleep happens even when totalProgress is
            // zero or less. Cancellation is only seen after a sleep, so a return can lag by up to
            // one timeout. Starting from 10 with totalProgress 3, the loop stops at 13.
            do
            {
                Thread.Sleep(timeout);

                if (token.IsCancellationRequested)
                {
                    return;
                }

                var currentProgress = this.CurrentProgress;
                this.CurrentProgress = currentProgress + 1;

                this.UpdateProgressMessage(message);
            }
            while (this.CurrentProgress < endAt);
        }
    }
}
