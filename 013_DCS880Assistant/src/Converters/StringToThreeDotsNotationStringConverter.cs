/*
 * Shortens a string one character at a time until it plus "..." fits a fixed pixel width, measured
 * with the typeface and size given at construction. Text that already fits is returned unchanged,
 * without dots.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace DCS880_Assistant.Converters
{
    public class StringToThreeDotsNotationStringConverter : IValueConverter
    {
        /// <summary>
        /// These measurement settings are fixed per instance, so one instance serves one column or
        /// box width.
        /// </summary>
        private double _fontSize;
        private Typeface _typeface;
        private double _width;

        public StringToThreeDotsNotationStringConverter(double width, Typeface typeface, double fontSize)
        {
            _width = width;
            _typeface = typeface;
            _fontSize = fontSize;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = default(string);
            var measuredText = default(FormattedText);
            var dotsText = default(FormattedText);
            var remainder = default(string);
            var shortened = default(string);

            if (value == null)
            {
                return string.Empty;
            }

            text = value.ToString();
            measuredText = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip());
            dotsText = new FormattedText("...", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip());
            remainder = new string(text.ToArray());

            // The width is checked on the shortened text without the dots, so the dots' width is
            // kept in reserve. For example, with _width 100 and dots 12 wide, characters are
            // dropped while the text is wider than 88. If _width is smaller than the dots, the
            // loop runs until the text measures zero width and the result is just "...".
            while (measuredText.Width > _width - dotsText.Width && measuredText.Width > 0.0)
            {
                shortened = new string(remainder.Take(remainder.Length - 1).ToArray());
                text = string.Format("{0}...", shortened);
                // Only the shortened part is measured; text holds the same part with "..."
                // appended, ready to return.
                measuredText = new FormattedText(shortened, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip());
                remainder = shortened;
            }

            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns whatever comes back unchanged, so edited text is not restored to its full
            // form.
            return value;
        }
    }
}
