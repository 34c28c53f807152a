/*
 * Turns a sanity-check message type into icon visibility: the None value shows the element, and
 * any other value, or a non-matching type, gives Hidden, which keeps the element's layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SafetySetting2.Models;

namespace SafetySetting2.View.Converters
{
    public class ActivityIconVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SanityChecMessageType &&
                (SanityChecMessageType)value == SanityChecMessageType.None)
            {
                return Visibility.Visible;
            }
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Visibility.Hidden;
        }
    }


}
