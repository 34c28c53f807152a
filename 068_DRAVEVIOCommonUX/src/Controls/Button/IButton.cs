/*
 * The common settings of Button and RepeatButton, which ButtonExtensions reads through casts to
 * apply style, size, icon and loading state.
 */
using DRAVEVIO.CommonUX.Generated.Icons;

namespace DRAVEVIO.CommonUX.Controls.Button
{
    public interface IButton
    {
        ButtonShape Shape { get; set; }
        ButtonType Type { get; set; }
        ElementSize SizeClass { get; set; }
        IconType? Icon { get; set; }
        bool IsLoading { get; set; }
        bool HideLabel { get; set; }
    }
}
