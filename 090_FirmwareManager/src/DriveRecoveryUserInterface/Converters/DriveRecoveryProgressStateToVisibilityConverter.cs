namespace FirmwareManager.DriveRecoveryUserInterface.Converters
{
    using Core.UserControls;
    using FirmwareManager.DriveRecoveryUserInterface.Models;

    /// <summary>
    /// States to visibility converter.
    /// </summary>
    public class DriveRecoveryProgressStateToVisibilityConverter
        : EnumToVisibilityConverter<DriveRecoveryProgressState>
    {
    }
}
