/*
 * Converts between the ini text "true"/"false" and a bool. Any casing of "true" gives true, null
 * or any other text gives false, and ConvertBack always writes lowercase.
 */
using System;
using System.Windows.Data;

namespace EthernetScannerTool
{
    public class ChangeTrackObjectToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            string booleanString = (string)value;
            return booleanString?.ToLower() == "true";
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if ((bool)value)
            {
                return "true";
            }
            return "false";
        }
    }
}
