/*
 * Shows a bool as an inverted relay state: false becomes the localized open text and true the
 * closed text, and ConvertBack reverses this.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DCS880_Assistant.Properties;

namespace DCS880_Assistant.Converters
{
    public class BooleanToInvertedUnaryRelayStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return (!((bool)value) ? Strings.UnaryStateOpen : Strings.UnaryStateClosed);
        }


        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            string stringValue = value.ToString();

            // Compares the text exactly with the resource strings, so any other text, such as a
            // differently cased word, throws an ArgumentException naming the value.
            if (stringValue == Strings.UnaryStateClosed)
            {
                return true;
            }
            else if (stringValue == Strings.UnaryStateOpen)
            {
                return false;
            }

            throw new ArgumentException(string.Format(Strings.ConverterValueError, stringValue), "value");
        }

    }
}
