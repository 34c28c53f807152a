/*
 * An attached property that, when set on a DropShadowEffect, takes the shadow color from a source
 * SolidColorBrush. The source's Opacity sets both the color's alpha and the effect's own Opacity.
 * Other targets, and a null source, are left untouched.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace DRAVEVIO.CommonUX.AttachedProperties
{
    public class SolidColorBrushToShadowColorAttachedProperty : DependencyObject
    {
        public static readonly DependencyProperty SourceBrushProperty = DependencyProperty.RegisterAttached("SourceBrush", typeof(SolidColorBrush), typeof(SolidColorBrushToShadowColorAttachedProperty), new PropertyMetadata(CallBackWhenPropertyIsChanged));

        public static SolidColorBrush GetSourceBrush(DependencyObject d)
        {
            return (SolidColorBrush)d.GetValue(SourceBrushProperty);
        }

        public static void SetSourceBrush(DependencyObject d, SolidColorBrush value)
        {
            d.SetValue(SourceBrushProperty, value);
        }

        private static void CallBackWhenPropertyIsChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Only DropShadowEffect targets are handled; any other element ignores the value.
            if (sender is DropShadowEffect receiver)
            {
                SolidColorBrush source = (SolidColorBrush)args.NewValue;

                if (source != null)
                {
                    // Same derivation as the brush copy: Opacity 1.0 gives 255 and 0.2 gives 51.
                    // The source color's own alpha is dropped.
                    byte byteValue = (byte)Math.Round((source.Opacity * 100d) * 255 / 100);
                    receiver.Color = Color.FromArgb(byteValue, source.Color.R, source.Color.G, source.Color.B);
                    // The opacity is applied a second time here, on top of the alpha just
                    // computed.
                    receiver.Opacity = source.Opacity;
                }
            }
        }
    }
}
