/*
 * Read-only limits for the FSO uploader: trial counts, timeouts, a message count limit, a file
 * type and a drive name. Units are stated only where a name ends in InMs, which means
 * milliseconds.
 */
namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareUploaderConstraints
    {
        int AuthorizationTimeout { get; }

        int AuthorizationTrialsAfterFSOReset { get; }

        int CheckConnectionTimeout { get; }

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
