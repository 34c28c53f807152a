using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Picks the caption of the login toggle from the visibility of the login area. The text names
    /// the action the toggle would perform, so it is the opposite of the current state.
    /// </summary>
    public class VisibilityToTextConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a Visibility to a text.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value: if the value is Visible, "Hide login" otherwise "Show login".
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Visible counts as shown; both Hidden and Collapsed give the show text. A null
            // or a non-Visibility value throws on the unboxing.
            if ((Visibility)value == System.Windows.Visibility.Visible)
            {
                return Dravevio.Tools.Common.Localization.LocalizationManager.Instance["GenericString_HideLogin"];
            }
            return Dravevio.Tools.Common.Localization.LocalizationManager.Instance["GenericString_ShowLogin"];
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
            // Returns the caption text unchanged, not a Visibility.
            return value;
        }

        #endregion
    }
}
