/*
 * WPF value converter that returns the converter parameter's brush when the bound value is true,
 * and a transparent brush otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Core.UserControls.Converters
{
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool lampRunning = (bool)value;
                SolidColorBrush param = parameter as SolidColorBrush;
                // A parameter that is not a SolidColorBrush gives Transparent even for true; for
                // example, true with a red brush gives red, and false gives Transparent.
                return param != null && lampRunning ? param : (object)Brushes.Transparent;
            }
            return Brushes.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
