using FirmwareManager.FaultFixingUserInterface.Models;

namespace FirmwareManager.FaultFixingUserInterface.Converters
{
    /// <summary> 
    /// Used to convert <see cref="FaultFixingProgressState"/> object to <see cref="System.Windows.Visibility"/> object 
    /// defining whether an element is displayed on the screen or not.
    /// </summary>
    public class FaultFixingProgressStateToVisibilityConverter : Core.UserControls.EnumToVisibilityConverter<FaultFixingProgressState>
    {        
    }
}
