/*
 * Icon button sizes with explicit values 20, 24 and 32.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using DRAVEVIO.CommonUX.Generated.Icons;

namespace DRAVEVIO.CommonUX.Controls.IconButton
{
    public enum IconButtonSize { Small = 20, Medium = 24, Large = 32 }
}
