using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dravevio.NextGenAP.Controls.Converters
{
    /// <summary>
    /// Shortens a text with "..." until it fits the given width in the given typeface and size.
    /// </summary>
    public class TrimmedTextConverter : IValueConverter
    {
        private readonly double _maxWidth;
        private readonly Typeface _typeface;
        private readonly double _fontSize;

        public TrimmedTextConverter(double maxWidth, Typeface typeface, double fontSize)
        {
            _maxWidth = maxWidth;
            _typeface = typeface;
            _fontSize = fontSize;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-string value is treated as empty text and comes back as "".
            var text = value as string ?? string.Empty;
            var trimmed = text;
            // The full text is measured without "..." and each shortened text with it, so the
            // result with its ellipsis fits whenever any shortened text does. If even one
            // character plus "..." is too wide, the loop runs to empty and "..." alone is
            // returned, which may still exceed the width.
            while (trimmed.Length > 0 && Width(trimmed == text ? text : trimmed + "...") > _maxWidth)
            {
                trimmed = trimmed.Substring(0, trimmed.Length - 1);
            }

            return trimmed == text ? text : trimmed + "...";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The text comes back as shown, ellipsis included; the cut characters cannot be
            // restored.
            return value;
        }

        private double Width(string text)
        {
            // Width uses the current culture, not the converter's culture argument, and 1.0 pixels
            // per dip.
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, _typeface, _fontSize, Brushes.Black, 1.0).Width;
        }
    }
}
