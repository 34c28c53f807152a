using System;
using System.Globalization;
using System.Windows.Data;
using Dravevio.NextGenAP.Controls.Models.Converters;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converts the working mode value to digit of columns count.
    /// </summary>
    public class WorkModeToColumnsCountConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts the column count from converter parameter.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// The column count.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When the edit tab can be used the count is fixed at 3. Otherwise the converter
            // parameter is returned as given, so a count set in XAML arrives as a string unless
            // the binding converts it. A missing parameter gives null.
            return WorkModeConverterHelper.EditTabCanBeUsed(value)
                ? 3
                : parameter;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The count is handed back unchanged rather than turned back into a work mode.
            return value;
        }

        #endregion
    }
}
