/*
 * Turns a bound string into true when it has at least one character; null, empty and non-string
 * values give false.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Core.UserControls.Converters {
    public class StringToBooleanConverter : IValueConverter {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            string? stringParameter = value as string;
            return !string.IsNullOrEmpty(stringParameter);
        }

        /// <summary>
        /// Returns the boolean unchanged rather than rebuilding a string.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }

        #endregion
    }
}
