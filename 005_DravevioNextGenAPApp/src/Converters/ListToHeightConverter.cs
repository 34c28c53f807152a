using System;
using System.Globalization;
using System.Windows.Data;

namespace Dravevio.NextGenAP.App.Converters
{
    // Converter for height of extendible header in filterbar. Make it 0 if there are no elements and 130 if greater than 0.
    public class ListToHeightConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed int; null or other types throw. Example: 0 gives 0, 5 gives
            // 130, and -1 also gives 130.
            return (int)value == 0 ? 0.0 : 130.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
        #endregion
    }
}
