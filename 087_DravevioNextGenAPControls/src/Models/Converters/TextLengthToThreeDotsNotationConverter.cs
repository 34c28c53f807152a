using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    class TextLengthToThreeDotsNotationConverter : IValueConverter
    {
        private int _maxLength;

        public TextLengthToThreeDotsNotationConverter(int maxLength)
        {
            _maxLength = maxLength;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            string str = value.ToString();

            if (str.Length > _maxLength) str = string.Format("{0}...", new string(str.Take(_maxLength).ToArray()));

            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
