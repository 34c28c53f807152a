/*
 * Specializes the inverted enum-to-visibility converter for FirmwareMetadataSource, for XAML
 * bindings that need the inverted mapping of metadata sources.
 */
using Core.UserControls;
using FirmwareManager.Common.Models;

namespace FirmwareManager.Common.Converters
{
    public class InvertedFirmwareMetadataSourceToVisibilityConverter : InvertedEnumToVisibilityConverter<FirmwareMetadataSource>  // Used in xaml
    {
        public InvertedFirmwareMetadataSourceToVisibilityConverter()
        { }
    }
}
