/*
 * Converter that returns a percentage of a bound double, with the percentage taken from the
 * converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Core.UserControls.Converters
{
    public class ValuePercentageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double && parameter is double)
            {
                // Value 200 with parameter 25.0 gives 50; both must be boxed doubles, so a string
                // parameter written in XAML falls through to 0.
                return (double)value * (double)parameter / 100.0;
            }

            return 0.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
