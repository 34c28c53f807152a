/*
 * Maps false to the localized closed text and true to the open text, the same mapping as
 * BooleanToUnaryRelayStatusConverter, and ConvertBack reverses it.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DCS880_Assistant.Properties;

namespace DCS880_Assistant.Converters
{
    public class BooleanToInvertedUnaryRelayStatusConverter2 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return (!((bool)value) ? Strings.UnaryStateClosed : Strings.UnaryStateOpen);
        }


        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            string stringValue = value.ToString();

            // Only exact matches of the two resource strings convert back; value.ToString() throws
            // on null, and any other text raises an ArgumentException.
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
