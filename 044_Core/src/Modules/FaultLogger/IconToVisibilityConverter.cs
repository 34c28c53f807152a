using System;
using System.Globalization;
using System.Windows;

namespace Core.Modules.FaultLogger
{
    /// <summary>
    /// Value converter class for converting an icon identifier to the visibility.
    /// </summary>
    public class IconToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Converts an icon identifier to a visibility using the icon identifier specified by the parameter.
        /// </summary>
        /// <param name="value">The icon identifier to convert.</param>
        /// <param name="targetType">This parameter is not used.</param>
        /// <param name="parameter">The icon identifier to compare against.</param>
        /// <param name="culture">This parameter is not used.</param>
        /// <returns>A visibility.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value type works, not only strings: it is compared through ToString(), so an
            // enum and its name string match each other.
            string iconId = (value != null) ? value.ToString() : null;
            string id = (parameter != null) ? parameter.ToString() : null;

            // If the icon identifier is not specified, then no value is produced.
            if (String.IsNullOrEmpty(iconId))
            {
                // UnsetValue makes the binding use its FallbackValue, or the property's default,
                // instead of setting Visible or Collapsed.
                return DependencyProperty.UnsetValue;
            }
            // If the identifier to compare against is not specified, then no value is produced either.
            else if (String.IsNullOrEmpty(id))
            {
                return DependencyProperty.UnsetValue;
            }
            // If the icon identifier matches the parameter that is specified, then the visibility will be visible ...
            else if (String.Equals(iconId, id, StringComparison.Ordinal))
            {
                // The comparison is ordinal, so case and culture are never ignored: "Error" does
                // not match "error".
                return Visibility.Visible;
            }
            // Otherwise, the visibility should be collapsed.
            else
            {
                // Collapsed rather than Hidden, so a non-matching icon takes no layout space.
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Converts a visibility to an icon identifier. *** NOT USED IN THIS CONVERTER ***
        /// </summary>
        /// <param name="value">This parameter is not used.</param>
        /// <param name="targetType">This parameter is not used.</param>
        /// <param name="parameter">This parameter is not used.</param>
        /// <param name="culture">This parameter is not used.</param>
        /// <returns>An icon identifier.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning UnsetValue means no value is written back to the source, even on a TwoWay
            // binding.
            return DependencyProperty.UnsetValue;
        }
    } // class IconToVisibilityConverter
} // namespace Core.Modules.FaultLogger
