using System;
using System.Globalization;
using System.Windows.Data;

namespace DCS880_Assistant.Converters
{
    public class BooleanInverter : IValueConverter
    {
        // from a boolean to its inverted value
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Unboxing throws for a null or non-bool value, so bind this only to bool properties.
            return !((bool)value);
        }


        // from inverted value to a boolean
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // The same inversion both ways means a two-way binding round-trips unchanged.
            return !((bool)value);
        }

    }
}
