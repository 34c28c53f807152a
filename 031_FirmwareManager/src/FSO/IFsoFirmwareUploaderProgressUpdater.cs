/*
 * Reports upload progress through a settable BackgroundWorker. CurrentProgress and the message
 * calls update it, FinishProgress ends it, and Wait takes a progress count, a timeout, a message
 * and a CancellationToken.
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
