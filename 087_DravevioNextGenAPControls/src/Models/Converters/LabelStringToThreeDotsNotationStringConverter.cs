/*
 * Shortens a bound value's text for display, turning null into an empty string and leaving text of
 * up to 15 characters as it is.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    internal class LabelStringToThreeDotsNotationStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            string label = value.ToString();

            // A 20-character label keeps its first 15 characters plus "...", giving 18.
            if (label.Length > 15) label = string.Format("{0}...", new string(label.Take(15).ToArray()));

            return label;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
