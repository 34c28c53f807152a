/*
 * Read-only tuning values for FSO uploading: timeouts and waits; trial counts for authorization,
 * resets and writes; an estimated DYN reading time; a message limit; a drive name; and a file
 * type. Only the names ending in Ms state a unit.
 */
namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareUploaderConstraints
    {
        int AuthorizationTimeout { get; }

        int AuthorizationTrialsAfterFSOReset { get; }

        string DriveName { get; }

        int FileType { get; }

        int FsoVersWriteTrialsCount { get; }

        int MaxMessagesCount { get; }

        int ReadingDynDatEstimatedTimeInMs { get; }

        int ResetTrialsCount { get; }

        int TimeoutAfterFsoReset { get; }

        int WaitForFsoUpdateInMs { get; }

        int WaitTimeoutAfterResetFsoFail { get; }

        int WaitTimeoutWhenWriteToFsoFail { get; }

        int WriteTrialsCount { get; }
    }
}
