/*
 * Uploads a stream to a drive file system at a given channel and node, retrying up to a set number
 * of trials and keeping the shared progress counter in step. Each trial has its own cancellation
 * token, which is handed to the estimated-progress update started before the write and is
 * signalled once the write returns. Failures put the counter back to its starting value.
 */
using System;
using System.Threading;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.Streams;

namespace FirmwareManager.FSO
{
    internal class FsoFileWriter : BaseFsoFileManager, IFsoFileWriter
    {
        private readonly IStreamConverter streamConverter;

        public bool Write(int channel, int node, System.IO.Stream content, string destinationFileName, int trials, int progressIncrement)
        {
            // Null, Stream.Null or zero-length content fails before any progress is touched;
            // Stream.Null is matched by reference.
            if (content == null || content == System.IO.Stream.Null || content.Length == 0)
            {
                this.Logger.Error($"File {destinationFileName} upload failed.");
                return false;
            }

            CancellationTokenSource tokenSource = null;

            // This is the baseline progress. Every failure path restores it, and a successful
            // write sets progress to baseline plus progressIncrement, so a successful file
            // advances progress by exactly that amount however many trials it took.
            var currentProgress = this.ProgressUpdater.CurrentProgress;

            try
            {
                // The cast throws if the converter returns another stream type; that exception
                // lands in the catch and the method returns false.
                using (var memoryStream = (System.IO.MemoryStream)this.streamConverter.ToMemoryStream(content))
                {
                    for (var trialNumber = 1; trialNumber <= trials; trialNumber++)
                    {
                        this.ProgressUpdater.CurrentProgress++;
                        tokenSource = new CancellationTokenSource();

                        this.Logger.Info($"Uploading {destinationFileName} into FSO started - attempt number {trialNumber}");

                        // The attempt itself takes the first progress unit, so the estimate gets
                        // progressIncrement - 1 units. This guard also keeps that value above
                        // zero, since it becomes the divisor in CalculateProgressRatio.
                        if (progressIncrement > 1)
                        {
                            this.StartUploadProgress(destinationFileName, progressIncrement - 1, memoryStream.Length, tokenSource.Token);
                        }

                        if (DriveFileSystem.WriteFile(memoryStream, Constraints.FileType, destinationFileName, channel, node, Constraints.DriveName))
                        {
                            tokenSource.Cancel();
                            this.Logger.Info($"Uploading {destinationFileName} into FSO finished on attempt number {trialNumber}");

                            this.ProgressUpdater.CurrentProgress = currentProgress + progressIncrement;
                            var progressMessage = string.Format(this.LocalizationProvider.GetTranslation("Downloading file {0} to SCU finished."), destinationFileName);
                            this.ProgressUpdater.UpdateProgressMessage(progressMessage);
                            return true;
                        }

                        tokenSource.Cancel();
                        this.Logger.Error($"Uploading {destinationFileName} into FSO finally failed after {trialNumber} attempts");

                        Thread.Sleep(Constraints.WaitTimeoutWhenWriteToFsoFail);
                        this.ProgressUpdater.CurrentProgress = currentProgress;
                    }
                }
            }
            catch (Exception ex)
            {
                tokenSource?.Cancel();
                this.ProgressUpdater.CurrentProgress = currentProgress;

                this.Logger.Error(ex.ToString());
                return false;
            }

            // Reached when trials is zero or less, or when every trial failed without throwing.
            return false;
        }

        /// <summary>
        /// Uses integer arithmetic throughout: for 11300 bytes and totalSeconds 4, 11300 / 113 =
        /// 100, then 100 * 100 / 4 = 2500.
        /// </summary>
        private static int CalculateProgressRatio(long bytesWritten, int totalSeconds)
        {
            var scale = 100;
            var bytesPerSecondRatio = bytesWritten / 113;
            return (int)(scale * bytesPerSecondRatio / totalSeconds);
        }

        private void StartUploadProgress(string fileName, int ratio, long bytesWritten, CancellationToken token)
        {
            var progress = string.Format(this.LocalizationProvider.GetTranslation("Downloading file {0} to SCU started."), fileName);
            var estimatedProgress = CalculateProgressRatio(bytesWritten, ratio);

            this.UpdateProgress(progress, ratio, estimatedProgress, token);
        }
    }
}
