/*
 * Maps ScanPanelState values to visibility through the generic EnumToVisibilityConverter base,
 * adding no members.
 */
using Core.Bluetooth;

namespace Core.UserControls.Converters {
    public class ScanPanelStateToVisibilityConverter : EnumToVisibilityConverter<ScanPanelState> {
    }
}
