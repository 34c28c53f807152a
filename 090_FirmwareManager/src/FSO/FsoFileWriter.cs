/*
 * Writes a content stream to an FSO module through the drive file system, retrying up to a given
 * number of times and reporting progress through the shared ProgressUpdater. Write turns the
 * content into a memory stream. Before each attempt it may start a time-estimated progress update,
 * and it cancels that update's token when the attempt ends. On success, progress jumps to its
 * start value plus the caller's increment. On a failed attempt or an exception, progress returns
 * to its start value, so a failed write never leaves progress partly advanced.
 */
using System;
using System.IO;
using System.Threading;

using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.Streams;

namespace FirmwareManager.FSO
{
	internal class FsoFileWriter : BaseFsoFileManager, IFsoFileWriter
	{
		private const int writeFileChunkSize = 113;
		private const int writeOneChunkTimeInMs = 100;

		private readonly IStreamConverter streamConverter;

		public FsoFileWriter(ICustomLogger logger, IFsoFirmwareUploaderConstraints constraints, IDriveFileSystem driveFileSystem,
			ILocalizationProvider localizationProvider, IStreamConverter streamConverter)
			: base(logger, constraints, driveFileSystem, localizationProvider)
		{
			this.streamConverter = streamConverter;
		}

		public bool Write(int channel, int node, Stream content, string destinationFileName, int trials, int progressIncrement)
		{
			// Empty input fails before progress or the drive is touched.
			if (content == null || content == Stream.Null || content.Length == 0)
			{
				Logger.Error($"Content of '{destinationFileName}' is empty.");
				return false;
			}

			CancellationTokenSource source = null;
			int initialProgress = ProgressUpdater.CurrentProgress;
			try
			{
				using (var stream = streamConverter.ToMemoryStream(content))
				{
					// If trials is zero or less the loop never runs and Write falls through to
					// return false.
					for (int i = 1; i <= trials; i++)
					{
						ProgressUpdater.CurrentProgress++;
						source = new CancellationTokenSource();

						Logger.Info($"Writing of '{destinationFileName}' to FSO module at {i} trial is about to start.");

						//progress increment will be done for every successful chunk write in DriveFileSystem.WriteFile()
						if (progressIncrement > 1)
						{
							// One step was already taken just above, so the estimated update
							// covers only the remaining progressIncrement - 1 steps; with an
							// increment of 1 or less, no update is started.
							UpdateWriteFileProgress(destinationFileName, progressIncrement - 1, stream.Length, source.Token);
						}

						if (DriveFileSystem.WriteFile(stream, Constraints.FileType, destinationFileName, channel, node,
							Constraints.DriveName))
						{
							// Cancelling signals the token handed to UpdateWriteFileProgress, so
							// estimated steps still pending for this attempt can stop.
							source.Cancel();
							Logger.Info($"'{destinationFileName}' written to FSO module at {i} trial.");

							// Sets the exact final value, whatever number of steps the estimate or
							// the chunk writes reported along the way.
							ProgressUpdater.CurrentProgress = initialProgress + progressIncrement;
							string message = string.Format(LocalizationProvider.GetTranslation(
								"/FirmwareManager/FSO/Uploading/WritingFileFinished"), destinationFileName);
							ProgressUpdater.UpdateProgressMessage(message);

							return true;
						}
						else
						{
							source.Cancel();
							Logger.Error($"Cannot write '{destinationFileName}' to FSO module. Trial {i}.");
							Thread.Sleep(Constraints.WaitTimeoutWhenWriteToFsoFail);
							// Rewinds progress so the next trial starts from the same value as the
							// first.
							ProgressUpdater.CurrentProgress = initialProgress;
						}
					}
				}
			}
			catch (Exception ex)
			{
				source?.Cancel();
				ProgressUpdater.CurrentProgress = initialProgress;
				Logger.Error(ex.ToString());
				return false;
			}

			return false;
		}

		private static int EstimateFileWritingStepTime(long fileSize, int totalProgress)
		{
			// Uses integer math, so a 11300-byte file with totalProgress 4 gives 100 * (11300 /
			// 113) / 4 = 2500 ms per step, and files under 113 bytes give 0.
			return (int) (writeOneChunkTimeInMs * (fileSize / writeFileChunkSize) / totalProgress);
		}

		private void UpdateWriteFileProgress(string destinationFileName, int totalProgress, long fileLength,
			CancellationToken token)
		{
			string message = string.Format(LocalizationProvider.GetTranslation(
				"/FirmwareManager/FSO/Uploading/WritingFileInProgress"), destinationFileName);
			int timeout = EstimateFileWritingStepTime(fileLength, totalProgress);

			UpdateProgress(message, totalProgress, timeout, token);
		}
	}
}
