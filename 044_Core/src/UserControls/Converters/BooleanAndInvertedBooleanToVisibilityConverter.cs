/*
 * Shows an element only when the bound bool differs from the bool converter parameter, and hides
 * it otherwise.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Core.UserControls.Converters {

    public class BooleanAndInvertedBooleanToVisibilityConverter : IValueConverter {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            bool? left = value as bool?;
            if (left == null) {
                return Visibility.Collapsed;
            }

            // A missing parameter or one that is not a bool, such as a XAML string, counts as
            // false.
            bool right = parameter != null && (parameter as bool?).GetValueOrDefault();

            // With value true, no parameter gives Visible; parameter true gives Collapsed.
            return (left == !right) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return value;
        }

        #endregion
    }
}
