/*
 * Kinds of drive step command. Unknown is last, so default(DriveStepCommandType) is Reference, not
 * Unknown.
 */
namespace Core.UserControls.Dialogs
{
    public enum DriveStepCommandType
    {
        Reference,
        Speed,
        Torque,
        Unknown
    }
}
