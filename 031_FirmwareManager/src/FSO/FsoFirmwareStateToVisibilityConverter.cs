using System.Windows;
using Core.UserControls;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Converts the FSO firmware state to a visibility status.
    /// </summary>
    public class FsoFirmwareStateToVisibilityConverter : EnumToVisibilityConverter<FsoFirmwareState>
    {
        /// <summary>
        /// Constructor for Visibility converter.
        /// </summary>
        public FsoFirmwareStateToVisibilityConverter()
        {
        }
    }
}
