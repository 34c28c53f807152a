/*
 * Maps an item count to visibility: 0 collapses the element so it takes no layout space, any other
 * count shows it; the value must be a boxed int.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dravevio.NextGenAP.App.Converters
{
    public class ListToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value == 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
