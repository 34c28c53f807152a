/*
 * Extends the standard Button with three bindable settings: a clickable flag, a size class, and
 * whether the hand cursor appears on hover. The class only stores these values; nothing here acts
 * on them.
 */
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.CommonUX.Generated.Icons;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.IconButton
{
    public class IconButton : System.Windows.Controls.Button
    {
        /// <summary>
        /// Defaults to true. It is separate from IsEnabled, so setting it to false does not by
        /// itself stop the Button from raising Click.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty IsClickableProperty = DependencyProperty.Register("IsClickable",
            typeof(bool), typeof(IconButton), new PropertyMetadata(true));

        [HideFromDocumentation]
        public static readonly DependencyProperty SizeClassProperty = DependencyProperty.Register("SizeClass",
            typeof(IconButtonSize), typeof(IconButton), new PropertyMetadata(IconButtonSize.Small));

        /// <summary>
        /// Defaults to false, so the hand cursor is opt-in per button.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty ShowHandCursorOnHoverProperty = DependencyProperty.Register("ShowHandCursorOnHover",
            typeof(bool), typeof(IconButton), new PropertyMetadata(false));

        public bool IsClickable
        {
            get => (bool)GetValue(IsClickableProperty);
            set => SetValue(IsClickableProperty, value);
        }

        public IconButtonSize SizeClass
        {
            get => (IconButtonSize)GetValue(SizeClassProperty);
            set => SetValue(SizeClassProperty, value);
        }

        public bool ShowHandCursorOnHover
        {
            get => (bool)GetValue(ShowHandCursorOnHoverProperty);
            set => SetValue(ShowHandCursorOnHoverProperty, value);
        }
    }
}
