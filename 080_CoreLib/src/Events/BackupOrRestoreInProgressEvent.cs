/*
 * Prism pub-sub event that reports whether a backup or restore is under way, with the payload
 * locating it by channel and node.
 */
namespace Core.Lib.Events
{
    public class BackupOrRestoreInProgressEvent : Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<BackupOrRestoreInProgressEventArgs>
    {
    }

    public class BackupOrRestoreInProgressEventArgs
    {
        public BackupOrRestoreInProgressEventArgs()
        {
        }

        public int Channel { get; set; }
        public bool IsInProgress { get; set; }
        public int Node { get; set; }
    }
}
