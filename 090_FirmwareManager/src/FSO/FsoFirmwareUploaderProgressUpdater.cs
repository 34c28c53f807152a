/*
 * Holds the progress value shared by the FSO upload steps and passes it, with a message, to the
 * BackgroundWorker the caller assigns. Wait advances that value one step per timeout until it
 * reaches a target or is cancelled.
 */
using System.ComponentModel;
using System.Threading;

using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
	internal class FsoFirmwareUploaderProgressUpdater : IFsoFirmwareUploaderProgressUpdater
	{
		private readonly ICustomLogger logger;

		public FsoFirmwareUploaderProgressUpdater(ICustomLogger logger)
		{
			this.logger = logger;
		}

		public BackgroundWorker BackgroundWorker { get; set; }

		public int CurrentProgress { get; set; }

		public void FinishProgress(string message)
		{
			CurrentProgress = 100;
			UpdateProgressMessage(message);
		}

		public void UpdateProgressMessage(string message)
		{
			// Both the report and the debug log are skipped unless a worker is set, reports
			// progress and is busy.
			if (BackgroundWorker == null)
				return;
			if (!BackgroundWorker.WorkerReportsProgress)
				return;
			if (!BackgroundWorker.IsBusy)
				return;

			BackgroundWorker.ReportProgress(CurrentProgress, message);
			logger.Debug($"{CurrentProgress} - {message}");
		}

		public void Wait(int totalProgress, int timeout, string message, CancellationToken token)
		{
			int whenToStop = CurrentProgress + totalProgress;

			// The loop runs at least once; starting from 10 with totalProgress 3 it reports 11, 12
			// and 13, and it checks the token after each sleep.
			do
			{
				Thread.Sleep(timeout);

				if (token.IsCancellationRequested)
					break;

				CurrentProgress++;
				UpdateProgressMessage(message);
			}
			while (CurrentProgress < whenToStop);
		}
	}
}
