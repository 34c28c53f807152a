using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converts IsMaximized to visibility.
    /// </summary>
    public class IsMaximizedToNegativeVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts IsMaximized to visibility.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// Visibility, either visible or collapsed.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a bool, including null before the window state is bound, leaves
            // the element visible rather than throwing.
            if (value is bool)
            {
                // A maximized window hides the element and frees its layout space; a normal or
                // minimized one shows it.
                return (bool)value ? Visibility.Collapsed : Visibility.Visible;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Don't support ConvertBack.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The unchanged value.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the Visibility unchanged rather than a bool.
            return value;
        }

        #endregion
    }
}
