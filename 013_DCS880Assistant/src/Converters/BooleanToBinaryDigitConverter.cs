/*
 * Converts a bool to the integer 1 or 0, and a number back to a bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DCS880_Assistant.Converters
{
    public class BooleanToBinaryDigitConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return ((bool)value ? 1 : 0);
        }


        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Nonzero input such as 2 gives true; zero, and null (which Convert.ToInt32 reads as
            // 0), give false.
            return (System.Convert.ToInt32(value) == 0 ? "0" : "1") == "1";
        }

    }
}
