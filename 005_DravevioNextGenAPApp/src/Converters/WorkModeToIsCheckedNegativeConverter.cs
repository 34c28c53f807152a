using System;
using System.Globalization;
using System.Windows.Data;
using Dravevio.NextGenAP.Controls.Models.Converters;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converter to check radio-button groups using the current work mode.
    /// </summary>
    public class WorkModeToIsCheckedNegativeConverter : IValueConverter
    {
        /// <summary>
        /// Convert the work mode to IsChecked for RunMode.
        /// </summary>
        /// <param name="value">The work mode.</param>
        /// <param name="targetType">(ignored)</param>
        /// <param name="parameter">(ignored)</param>
        /// <param name="culture">(ignored)</param>
        /// <returns>A boolean whether the radiobutton is checked or not.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses a separate run-tab check rather than negating the edit-tab check, so both
            // buttons can be unchecked, or both checked, if the helper allows a mode where both or
            // neither apply.
            return WorkModeConverterHelper.RunTabCanBeUsed(value);
        }

        /// <summary>
        /// No functionality.
        /// </summary>
        /// <param name="value">(ignored)</param>
        /// <param name="targetType">(ignored)</param>
        /// <param name="parameter">(ignored)</param>
        /// <param name="culture">(ignored)</param>
        /// <returns>(ignored)</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When a radio button becomes checked, this passes the bool back to the source as it
            // is, not a work mode.
            return value;
        }
    }
}
