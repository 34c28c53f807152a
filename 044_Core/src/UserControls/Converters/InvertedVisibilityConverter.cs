/*
 * Inverts a Visibility binding value: Visible becomes Collapsed, while Collapsed and Hidden both
 * become Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Core.UserControls.Converters {
    public class InvertedVisibilityConverter : IValueConverter {
        #region Methods

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture) {
            if (value is Visibility) {
                var visibility = (Visibility)value;
                return visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
            // Null or any value that is not a Visibility hides the element.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture) {
            // Passes the value back unchanged rather than inverting it.
            return value;
        }

        #endregion
    }
}
