namespace Dravevio.NextGenAP.Controls.Converters
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Windows.Data;

    /// <summary>
    /// Float/Decimal Converter
    /// </summary>
    internal class DoubleToStringConverter : IValueConverter
    {
        /// <summary>
        /// Convert method
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns> Converted value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The format is built one character on each side per pass, working outward from the
            // ".".
            StringBuilder format = new StringBuilder(".");


            // After 50 passes the format is 49 '#', then "0.", then 50 '#'. The integer part
            // always shows at least one digit, and up to 50 decimals appear with trailing zeros
            // dropped. Example: 0.5 becomes "0.5" and 3.0 becomes "3".
            for(int i = 0; i < 50; ++i)
            {
                string contentOfEmptyParameter;
                if(i == 0)
                {
                    contentOfEmptyParameter = "0";
                }
                else
                {
                    contentOfEmptyParameter = "#";
                }

                format.Insert(0, contentOfEmptyParameter);
                format.Insert(format.Length, "#");
            }

            // An unboxing cast, so a null value or a boxed non-double throws.
            double val = (double)value;
            // No culture is passed, so the thread's current culture picks the separator rather
            // than the binding culture.
            return val.ToString(format.ToString());
        }

        /// <summary>
        /// ConvertBack method
        /// </summary>
        /// <param name="value">value to convert</param>
        /// <param name="targetType">targetType</param>
        /// <param name="parameter">parameter</param>
        /// <param name="culture">culture</param>
        /// <returns> Converted value</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double val;

            // Either separator is accepted by first normalizing it to the binding culture's own
            // separator. TryParse then uses the binding culture as well.
            if (culture.NumberFormat.NumberDecimalSeparator == ".")
            {
                if (value != null)
                {
                    if (double.TryParse(value.ToString().Replace(",", "."), NumberStyles.Float | NumberStyles.AllowThousands, culture, out val))
                    {
                        return val;
                    }
                }
            }
            else if (culture.NumberFormat.NumberDecimalSeparator == ",")
            {
                if (value != null)
                {
                    if (double.TryParse(value.ToString().Replace(".", ","), NumberStyles.Float | NumberStyles.AllowThousands, culture, out val))
                    {
                        return val;
                    }
                }
            }

            // When parsing fails, the separator is neither "." nor ",", or the value is null, the
            // input is returned unchanged.
            return value;
        }
    }
}
