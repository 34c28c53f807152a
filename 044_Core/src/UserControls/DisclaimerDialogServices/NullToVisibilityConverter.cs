using System;
using System.Windows;
using System.Windows.Data;

namespace Core.UserControls.DisclaimerDialogServices
{
    /// <summary>
    /// Convert null or not to visibility
    /// </summary>
    public class NullToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <remarks>
        /// Used in xaml
        /// </remarks>
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Only null collapses the element; empty strings or empty collections still give
            // Visible. Collapsed also frees the layout space, unlike Hidden.
            return value == null ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Not used
        /// </summary>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // UnsetValue tells WPF that no value is produced for the source, so a two-way binding
            // leaves its source unchanged.
            return DependencyProperty.UnsetValue;
        }
    }

}
