/*
 * Picks a brush from a string binding: an empty string yields the Brush passed as the converter
 * parameter, and every other case yields white.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Core.UserControls.Converters {
    public class StringToBrushConverter : IValueConverter {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            string? stringValue = value as string;
            var brushValue = parameter as Brush;

            // A non-string value or a parameter that is not a Brush falls back to white before the
            // emptiness test.
            if ((stringValue == null) || (brushValue == null)) {
                return System.Windows.Media.Brushes.White;
            }

            // Null is already excluded, so only "" reaches this branch: "" with a red parameter
            // gives red, while "x" gives white.
            if (string.IsNullOrEmpty(stringValue)) {
                return brushValue;
            }

            return System.Windows.Media.Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }

        #endregion Methods
    }
}
