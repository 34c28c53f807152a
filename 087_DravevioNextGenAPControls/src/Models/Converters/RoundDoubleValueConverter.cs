/*
 * Formats a boxed double to a fixed-point string and, if that is too long, cuts it to its first
 * few characters followed by three dots.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace Dravevio.NextGenAP.Controls.Models.Converters
{
    class RoundDoubleValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formatter = new StringBuilder("0.");

            // Builds a pattern of 49 optional integer digits, then "0.", then 50 required decimal
            // places.
            for (var i = 0; i < 50; i++)
            {
                formatter.Insert(0, (i == 0) ? "" : "#");
                formatter.Insert(formatter.Length, "0");
            }

            var val = (double)value;
            var res = val.ToString(formatter.ToString());
            var characterCount = 4;

            // Any value below 10, negatives included, gets five characters instead of four.
            if (val < 10)
                characterCount += 1;

            if (res.Replace("-", string.Empty).Replace("0.", string.Empty).Length > characterCount)
                res = string.Format("{0}...", new string(res.Take(characterCount).ToArray()));
            return res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
