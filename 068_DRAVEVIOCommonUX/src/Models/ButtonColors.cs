/*
 * Holds the brushes for a button's icon and for its hover, pressed and disabled states. The
 * properties are plain settable values with no change notification, so changing one later does not
 * update bindings that already read it.
 */
using System.Windows.Media;

namespace DRAVEVIO.CommonUX.Models
{
  public class ButtonColors
  {
    #region Public properties

    public SolidColorBrush IconColor { get; set; }
    public SolidColorBrush HoverBackground { get; set; }
    public SolidColorBrush HoverBorder { get; set; }
    public SolidColorBrush PressedBackground { get; set; }
    public SolidColorBrush PressedBorder { get; set; }
    public SolidColorBrush DisabledBackground { get; set; }
    public SolidColorBrush DisabledForeground { get; set; }
    public SolidColorBrush DisabledBorder { get; set; }
    public SolidColorBrush DisabledIconColor { get; set; }

    #endregion
  }
}
