using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    internal class LabelStringToThreeDotsNotationStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            string str = value.ToString();

            if (str.Length > 15) str = string.Format("{0}...", new string(str.Take(15).ToArray()));

            return str;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
