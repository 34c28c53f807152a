/*
 * Ready, or which one of backup, update or restore is in progress.
 */
namespace FirmwareManager.Common.Models
{
    public enum UpdateProcedureProgress
    {
        Ready,

        BackupInProgress,

        UpdateInProgress,

        RestoreInProgress
    }
}
