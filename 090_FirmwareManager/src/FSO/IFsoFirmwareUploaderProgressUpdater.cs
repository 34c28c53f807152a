/*
 * Progress sink for FSO upload steps, holding a BackgroundWorker and the current progress value;
 * Wait takes a progress count, a timeout, a message and a cancellation token.
 */
using System.ComponentModel;
using System.Threading;

namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareUploaderProgressUpdater
    {
        BackgroundWorker BackgroundWorker { get; set; }

        int CurrentProgress { get; set; }

        void FinishProgress(string message);

        void UpdateProgressMessage(string message);

        void Wait(int progressCount, int timeout, string message, CancellationToken token);
    }
}
