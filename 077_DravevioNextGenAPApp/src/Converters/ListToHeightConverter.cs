/*
 * Maps an item count to a height: 0 gives 0.0 and any other count 130.0; a value that is not a
 * boxed int makes the cast throw.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dravevio.NextGenAP.App.Converters
{
    public class ListToHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)value == 0 ? 0.0 : 130.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
