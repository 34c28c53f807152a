/*
 * Specializes the generic enum-to-visibility converter for StartUploadingIcon values, so XAML
 * bindings can show or hide icons.
 */
using Core.UserControls;
using FirmwareManager.FirmwareLoader.Models;

namespace FirmwareManager.Common.Converters
{
    public class StartUploadingIconToVisibilityConverter : EnumToVisibilityConverter<StartUploadingIcon>  // Used in xaml
    {
        public StartUploadingIconToVisibilityConverter()
        { }
    }
}
