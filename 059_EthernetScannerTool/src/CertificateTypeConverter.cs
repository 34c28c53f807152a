/*
 * Maps a string setting onto one of two checkable options. Convert checks the option whose
 * parameter equals the value, and ConvertBack returns the parameter, or the other option when
 * unchecked.
 */
using System;
using System.Windows.Data;

namespace EthernetScannerTool
{
    public class CertificateTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return (string)parameter == (string)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (!(bool)value)
            {
                // Example: unchecking the "None" option yields "Custom"; unchecking any other
                // option yields "None".
                if ((string)parameter == "None")
                {
                    return "Custom";
                }
                return "None";
            }
            return parameter;
        }
    }
}
