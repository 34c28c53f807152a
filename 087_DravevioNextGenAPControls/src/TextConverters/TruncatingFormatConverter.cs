/*
 * Formats a double through a numeric format string assembled from resource strings. When the
 * formatted text holds too many characters, it keeps only a leading slice and places it into a
 * second resource format. ConvertBack hands values back untouched.
 */
namespace TextConverters
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;

    internal class TruncatingFormatConverter : IValueConverter
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fifty passes wrap the seed string: the first pass prepends resource 1586 and later
            // passes prepend 1580, while every pass appends 1580.
            StringBuilder format = new StringBuilder((string)LookupResource(1574));
            for (int position = 0; position < 50; position++)
            {
                string prefix = (string)(position != 0 ? LookupResource(1580) : LookupResource(1586));
                format.Insert(0, prefix);
                format.Insert(format.Length, (string)LookupResource(1580));
            }

            // Unboxing accepts only boxed doubles; any other type throws here.
            double number = (double)value;
            string text = number.ToString(format.ToString());
            int maxLength = 4;
            // Values below ten, negatives included, allow five characters instead of four.
            if ((double)value < 10d)
            {
                maxLength++;
            }

            string digits = text.Replace((string)LookupResource(1592), string.Empty).Replace((string)LookupResource(1574), string.Empty);
            if (digits.Length > maxLength)
            {
                // The slice is cut from the full text rather than from digits, so the characters
                // removed for counting still take up room in it.
                text = string.Format((string)LookupResource(1598), new string(text.Take(maxLength).ToArray()));
            }

            return text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value passes through unchanged, with no parsing.
            return value;
        }

        private static object LookupResource(int id)
        {
            return ResourceLookup.ResourceLookup.GetString(id);
        }
    }
}
