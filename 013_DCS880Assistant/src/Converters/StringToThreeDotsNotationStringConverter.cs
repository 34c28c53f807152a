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
        private double _fontSize;
        private Typeface _typeface;
        private double _width;

        /// <summary>
        /// The width, typeface and size are fixed here. The same instance cannot adapt to a
        /// different layout.
        /// </summary>
        public StringToThreeDotsNotationStringConverter(double width, Typeface typeface, double fontSize)
        {
            _width = width;
            _typeface = typeface;
            _fontSize = fontSize;
        }

        /// <summary>
        /// Shortens the text one character at a time from the end until the remainder plus "..."
        /// fits in the configured width. Text that already fits is returned unchanged, without
        /// dots.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = default(string);
            var text2 = default(FormattedText);
            var text3 = default(FormattedText);
            var text4 = default(string);
            var text5 = default(string);

            if (value == null)
            {
                return string.Empty;
            }

            text = value.ToString();
            text2 = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip());
            text3 = new FormattedText("...", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip());
            text4 = new string(text.ToArray());

            // The remainder is measured without the dots and compared with the width minus the
            // dots' width. The zero-width check ends the loop once every character is gone, so it
            // cannot run forever when even "..." does not fit. In that case the result is just
            // "...".
            while (text2.Width > _width - text3.Width && text2.Width > 0.0)
            {
                // Drops only the last character per pass, so the cost grows with the number of
                // characters removed.
                text5 = new string(text4.Take(text4.Length - 1).ToArray());
                text = string.Format("{0}...", text5);
                text2 = new FormattedText(text5, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip());
                text4 = text5;
            }

            return text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
