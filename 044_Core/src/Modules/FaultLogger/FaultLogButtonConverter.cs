using Core.Lib.Utils;
using System;
using System.Windows;
using System.Windows.Data;

namespace Core.Modules.FaultLogger
{
    public class FaultLogButtonConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility;
            visibility = Visibility.Hidden;
            // Visible only in Pro mode with a non-null value above zero; a value not
            // convertible to UInt32 throws.
            if (FactoryInstanceContainer.ApplicationMode == DriveUserVersion.Pro && value != null && System.Convert.ToUInt32(value) > 0) { visibility = Visibility.Visible; }

            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the value unchanged.
            return value;
        }
    }
}
