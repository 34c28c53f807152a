using System;
using System.Globalization;
using System.Windows.Data;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converts string to uppercase.
    /// </summary>
    public class StringToUppercaseConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts string to uppercase.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An uppercase string.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null passes through as null, so the target shows nothing. Any other object is turned
            // into text first, and ToUpper uses the current thread culture rather than the culture
            // argument, so casing can differ between locales.
            return value == null ? null : value.ToString().ToUpper();
        }

        /// <summary>
        /// Converts an uppercase string to something else.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// The unchanged value.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no way back to the original casing, so the uppercase text is returned as it
            // is.
            return value;
        }


        #endregion
    }
}
