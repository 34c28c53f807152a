/*
 * Fits a bound value's text into a fixed pixel width by measuring it with the typeface and font
 * size given at construction, then removing trailing characters until the rest plus three dots
 * fits.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Core.Lib.Extensions;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    class StringToThreeDotNotationConverter : IValueConverter
    {
        private readonly double _maxWidth;
        private Typeface _typeface;
        private double _fontSize;

        public StringToThreeDotNotationConverter(double maxWidth, Typeface typeface, double fontSize)
        {
            _maxWidth = maxWidth;
            _typeface = typeface;
            _fontSize = fontSize;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string displayText = string.Empty;

            if (value == null) return string.Empty;

            displayText = value.ToString();

            // Measures the full text first; if it already fits beside the width of the dots, the
            // loop never runs and the text is returned without dots.
            var oneDigitWidth = new FormattedText(displayText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());
            var threeDotsWidth = new FormattedText("...", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());
            var temp = new string(displayText.ToArray());
            // Each pass drops one character and re-measures only the remaining text; the loop also
            // stops once that width reaches zero, so an empty remainder gives just "..." even when
            // the dots alone overflow.
            while (oneDigitWidth.Width > (_maxWidth - threeDotsWidth.Width) && oneDigitWidth.Width > 0.0)
            {
                temp = new string(temp.Take(temp.Length - 1).ToArray());
                displayText = string.Format("{0}...", temp);
                oneDigitWidth = new FormattedText(temp, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());
            }
            return displayText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
