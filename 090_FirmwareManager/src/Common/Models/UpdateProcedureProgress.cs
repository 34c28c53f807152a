/*
 * Stage of an update procedure: ready, or a backup, update or restore in progress.
 */
namespace FirmwareManager.Common.Models // Used in xaml
{
    public enum UpdateProcedureProgress
    {
        Ready,
        BackupInProgress,
        UpdateInProgress,
        RestoreInProgress
    }
}
