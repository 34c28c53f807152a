/*
 * Stages of drive recovery as shown to the user, including a failed end state.
 */
namespace FirmwareManager.DriveRecoveryUserInterface.Models
{
    public enum DriveRecoveryProgressState
    {
        PanelScreenVisibleUserActionRequired,

        Prerequisites,

        DriveRecovery,

        RecoveryFailed
    }
}
