/*
 * Defines a bare Control that carries only an icon identifier and a size class as dependency
 * properties; it has no drawing code of its own, so what it shows depends on the template applied
 * to it.
 */
using System.Windows;
using System.Windows.Controls;
using DRAVEVIO.CommonUX.Generated.Icons;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Icon
{
    public class Icon : System.Windows.Controls.Control
    {
        /// <summary>
        /// No metadata is given, so an unset IconName reads as the zero value of IconType.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty IconNameProperty = DependencyProperty.Register("IconName",
            typeof(IconType), typeof(Icon));

        [HideFromDocumentation]
        public static readonly DependencyProperty SizeClassProperty = DependencyProperty.Register("SizeClass",
            typeof(ElementSize), typeof(Icon), new PropertyMetadata(ElementSize.Medium));

        public IconType IconName
        {
            get => (IconType)GetValue(IconNameProperty);
            set => SetValue(IconNameProperty, value);
        }

        public ElementSize SizeClass
        {
            get => (ElementSize)GetValue(SizeClassProperty);
            set => SetValue(SizeClassProperty, value);
        }
    }
}
