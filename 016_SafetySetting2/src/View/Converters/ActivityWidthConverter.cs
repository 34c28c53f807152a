/*
 * Shortens a bound double width by 20 when it exceeds 20, for example 150 becomes 130. Widths of
 * 20 or less and non-double values pass through unchanged, so the subtraction never yields a
 * negative width.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SafetySetting2.View.Converters
{
    public class ActivityWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double && (double)value > 20)
            {
                return ((double)value) - 20;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter;
        }
    }
}
