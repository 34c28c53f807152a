/*
 * Cuts a bound value's text to the character limit given at construction, appending three dots
 * when it was longer, and returns null as an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    class TextLengthToThreeDotsNotationConverter : IValueConverter
    {
        private int _maxLength;

        public TextLengthToThreeDotsNotationConverter(int maxLength)
        {
            _maxLength = maxLength;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            string displayText = value.ToString();

            // With a limit of 10, a 12-character text becomes its first 10 characters plus "...",
            // 13 in all.
            if (displayText.Length > _maxLength) displayText = string.Format("{0}...", new string(displayText.Take(_maxLength).ToArray()));

            return displayText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
