using Core.UserControls;
using FirmwareManager.FaultFixingUserInterface.Models;

namespace FirmwareManager.FaultFixingUserInterface.Converters
{
    /// <summary>
    /// Конвертор видимости контролов этапов исправления неисправности
    /// </summary>
    public class FaultFixingProgressStateToVisibilityConverter : EnumToVisibilityConverter<FaultFixingProgressState>
    {
    }
}
