/*
 * Specializes the generic enum-to-visibility converter for FirmwareMetadataSource, so XAML can
 * show elements per metadata source.
 */
using Core.UserControls;
using FirmwareManager.Common.Models;

namespace FirmwareManager.Common.Converters
{
    public class FirmwareMetadataSourceToVisibilityConverter : EnumToVisibilityConverter<FirmwareMetadataSource>  // Used in xaml
    {
        public FirmwareMetadataSourceToVisibilityConverter()
        { }
    }
}
