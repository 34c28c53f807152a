/*
 * Lets XAML bindings turn ArrowType values into visibility through the shared generic enum
 * converter.
 */
using Core.UserControls;
using FirmwareManager.FirmwareLoader.Models;

namespace FirmwareManager.Common.Converters
{
    public class ArrowTypeToVisibilityConverter : EnumToVisibilityConverter<ArrowType>  // Used in xaml
    {
        public ArrowTypeToVisibilityConverter()
        { }
    }
}
