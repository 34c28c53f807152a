/*
 * Inverted enum-to-visibility converter specialized for ProgressState, with a parameterless
 * constructor so XAML can create it.
 */
using Core.Common;
using Core.UserControls;

namespace FirmwareManager.Common.Converters
{
    public class InvertedProgressStateToVisibilityConverter : InvertedEnumToVisibilityConverter<ProgressState>  // Used in xaml
    {
        public InvertedProgressStateToVisibilityConverter()
        { }
    }
}
