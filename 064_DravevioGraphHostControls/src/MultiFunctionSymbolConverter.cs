/*
 * Multi-value converter that turns a function formula into a symbol for display. values[0] is the
 * element where resource lookup starts, and values[1] is the formula text. The text is lower-cased
 * and trimmed, and known formulas map to named resources found by TryFindResource. For example, "
 * A+B " becomes "a+b" and returns the "add" resource. Any other text becomes a VisualBrush that
 * shows the formula as written.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.Interface;
using System.Windows.Media;

namespace Dravevio.GraphHost.Controls
{
    class MultiFunctionSymbolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Without a FrameworkElement as the first value there is nowhere to search for
                // resources, so the result is null.
                var nesting = values[0] as FrameworkElement;
                if (nesting == null)
                    return null;

                // A non-string second value throws here and a null one throws on the next line;
                // the catch turns both into a null result, as it does when fewer than two values
                // are passed.
                var operation = (string)values[1];
                var cfg = operation.ToLowerInvariant();
                
                // Matching is exact after normalisation, so inner spaces matter: "a + b" does not
                // match "a+b" and falls to the default brush.
                switch (cfg.Trim())
                {
                    case ("a+b"):
                        // TryFindResource returns null when the key is not found in any reachable
                        // dictionary, and the converter passes that null on.
                        return nesting.TryFindResource("add");

                    case ("a-b"):
                        return nesting.TryFindResource("sub");

                    case ("a*b"):
                        return nesting.TryFindResource("mul");

                    case ("a/b"):
                        return nesting.TryFindResource("div");

                    case ("min(a,b)"):
                        return nesting.TryFindResource("min");

                    case ("max(a,b)"):
                        return nesting.TryFindResource("max");
                    case ("ave(a,b)"):
                        return nesting.TryFindResource("avg");

                    case ("sqrt(a)"):
                        return nesting.TryFindResource("sqrta");

                    case ("sqrt(b)"):
                        return nesting.TryFindResource("sqrtb");

                    case ("sqrt(a+b)"):
                        return nesting.TryFindResource("sqrtaplusb");

                    case ("sqrt(a-b)"):
                        return nesting.TryFindResource("sqrtaminusb");
                    default:
                        // The brush shows the untrimmed, original-case formula at font size 10.
                        // Stretch None keeps the text at its natural size instead of scaling it to
                        // the target area.
                        var visualBrush = new VisualBrush((Visual)new TextBlock() { Text = operation, FontSize = 10 });
                        visualBrush.Stretch = Stretch.None;
                        return visualBrush;
                }

            }
            catch (Exception ex)
            {
                // ignore
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; any attempt to convert back throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
