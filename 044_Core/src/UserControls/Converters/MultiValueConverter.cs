/*
 * Combines two bound values into a boolean: a bool in the second slot wins when present, otherwise
 * the result says whether the first slot holds a non-empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Core.UserControls.Converters {
    public class MultiValueConverter : IMultiValueConverter {
        #region Methods

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            string? stringValue = values != null ? values[0] as string : null;
            // When values is non-null, index 1 is read, so the binding must supply at least two
            // values.
            bool? gotItem = values != null ? values[1] as bool? : null;
            string? valueString = stringValue;

            // ("abc", null) gives true, ("abc", false) gives false, and (null, null) gives false.
            return (gotItem != null) ? gotItem : !string.IsNullOrEmpty(valueString);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            return new object[] { value };
        }

        #endregion
    }
}
