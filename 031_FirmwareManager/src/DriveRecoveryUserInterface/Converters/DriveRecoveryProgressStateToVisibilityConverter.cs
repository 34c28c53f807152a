/*
 * Maps each drive recovery progress state to a visibility through the shared enum converter,
 * marking Main with true and both Warning and Link with false.
 */
using FirmwareManager.DriveRecoveryUserInterface.Models;
using Core.UserControls;

namespace FirmwareManager.DriveRecoveryUserInterface.Converters
{
    public class DriveRecoveryProgressStateToVisibilityConverter : EnumToVisibilityConverter<DriveRecoveryProgressState>
    {
        public DriveRecoveryProgressStateToVisibilityConverter()
        {
            AddMapping(DriveRecoveryProgressState.Main, true);
            AddMapping(DriveRecoveryProgressState.Warning, false);
            AddMapping(DriveRecoveryProgressState.Link, false);
        }
    }
}
