/*
 * Joins a drive parameter's group and index into one label; group 30 and index 12 give "30/12".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using Core.Lib.BaseClass;

namespace DCS880_Assistant.Converters
{
    public class DriveParameterToGroupAndIndexConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Any count other than two gives null.
            if (values.Count() != 2)
            {
                return null;
            }

            try
            {
                // Unboxing throws for anything not a boxed int, such as a long; the catch logs and
                // returns an empty string.
                var group = (int) values[0];
                var index = (int) values[1];

                return $"{group}/{index}";
            }
			catch (Exception)
            {
                Logger.Instance.Error(Properties.Strings.InvalidParameterFormat);

                return string.Empty;
            }
        }//Convert


        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            // Returns null for any input.
            return null;
        }//ConvertBack

    }//class DriveParameterToGroupAndIndexConverter

}//end namespace
