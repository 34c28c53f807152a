/*
 * Maps true to the localized open text and false to the closed text, and turns those two texts
 * back into the bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DCS880_Assistant.Properties;

namespace DCS880_Assistant.Converters
{
    public class BooleanToUnaryRelayStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return ((bool)value ? Strings.UnaryStateOpen : Strings.UnaryStateClosed);
        }


        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // ToString lets any object be compared; text equal to neither resource string,
            // compared exactly, ends in an ArgumentException built from ConverterValueError.
            string stringValue = value.ToString();

            if (stringValue == Strings.UnaryStateOpen)
            {
                return true;
            }
            else if (stringValue == Strings.UnaryStateClosed)
            {
                return false;
            }

            throw new ArgumentException(string.Format(Strings.ConverterValueError, stringValue), "value");
        }

    }
}
