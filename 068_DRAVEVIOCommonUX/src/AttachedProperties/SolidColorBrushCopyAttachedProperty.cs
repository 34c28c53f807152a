/*
 * An attached property that, when set on a SolidColorBrush, recolors that brush from a source
 * brush. The source's RGB is kept, and its Opacity is folded into the alpha channel. Setting it on
 * anything other than a SolidColorBrush, or setting it to null, changes nothing.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace DRAVEVIO.CommonUX.AttachedProperties
{
    public class SolidColorBrushCopyAttachedProperty : DependencyObject
    {
        public static readonly DependencyProperty SourceBrushProperty = DependencyProperty.RegisterAttached("SourceBrush", typeof(SolidColorBrush), typeof(SolidColorBrushCopyAttachedProperty), new PropertyMetadata(CallBackWhenPropertyIsChanged));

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
            // Only brush targets react; the property can be attached elsewhere without effect.
            if (sender is SolidColorBrush receiver)
            {
                SolidColorBrush source = (SolidColorBrush)args.NewValue;
                if (source == null)
                {
                    return;
                }

                // Opacity*100*255/100 equals Opacity*255, so 0.5 gives 127.5 and Math.Round's
                // default to-even rounding gives 128. The source color's own alpha is replaced,
                // not combined.
                byte byteValue = (byte)Math.Round((source.Opacity * 100d) * 255 / 100);
                receiver.Color = Color.FromArgb(byteValue, source.Color.R, source.Color.G, source.Color.B);
            }
        }
    }
}
