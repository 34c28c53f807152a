/*
 * Carries a channel and drive node pair as two settable integers, both zero until assigned.
 */
namespace Core.Modules.StatusWindow
{
    public class StatusDriveDTO
    {
        public int Channel { get; set; }
        public int DriveNode { get; set; }

    }
}
