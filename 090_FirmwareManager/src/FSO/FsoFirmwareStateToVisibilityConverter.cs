/*
 * Closes the generic enum-to-visibility converter over FsoFirmwareState and adds no behaviour of
 * its own, so XAML can create it without generic syntax.
 */
using Core.UserControls;

namespace FirmwareManager.FSO
{
    public class FsoFirmwareStateToVisibilityConverter : EnumToVisibilityConverter<FsoFirmwareState>
    {
        public FsoFirmwareStateToVisibilityConverter() : base() { }
    }
}
