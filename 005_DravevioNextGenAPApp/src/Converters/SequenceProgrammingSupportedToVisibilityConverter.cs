using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dravevio.NextGenAP.Core.Converters;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converts sequenceProgrammingSupported to visibility.
    /// </summary>
    public class SequenceProgrammingSupportedToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts sequenceProgrammingSupported to visibility.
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
            // The pattern test avoids an invalid cast when the binding delivers null or another
            // type.
            if (value is bool)
            {
                return (bool) value ? Visibility.Visible : Visibility.Collapsed;
            }

            // A missing or non-bool value hides the element, so the feature stays collapsed until
            // support is confirmed.
            return Visibility.Collapsed;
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
