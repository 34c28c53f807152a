/*
 * A WPF button with a size-class setting, defaulting to Small, for a close icon.
 */
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.CloseIcon
{
    /// <summary>
    /// Members carry explicit numeric values 16, 20, 24 and 32.
    /// </summary>
    public enum CloseIconSize { ExtraSmall = 16, Small = 20, Medium = 24, Large = 32 }
    
    public class CloseIcon : System.Windows.Controls.Button
    {
        [HideFromDocumentation]
        public static readonly DependencyProperty SizeClassProperty =
            DependencyProperty.Register(nameof(SizeClass), typeof(CloseIconSize), typeof(CloseIcon), new PropertyMetadata(CloseIconSize.Small));

        public CloseIconSize SizeClass
        {
            get => (CloseIconSize)GetValue(SizeClassProperty);
            set => SetValue(SizeClassProperty, value);
        }
    }
}
