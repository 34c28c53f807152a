using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dravevio.NextGenAP.Controls.Models.Converters;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converts work mode to visibility.
    /// </summary>
    public class WorkModeToNegativeVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts work mode to visibility.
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
            // The exact inverse of WorkModeToVisibilityConverter for the same value. The element
            // is shown in every mode where the edit tab cannot be used, and collapsed so it frees
            // its layout space otherwise.
            return WorkModeConverterHelper.EditTabCanBeUsed(value) ? Visibility.Collapsed : Visibility.Visible;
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
            // Returns the Visibility unchanged, so a two-way binding would write a Visibility into
            // the work-mode source.
            return value;
        }

        #endregion
    }
}
