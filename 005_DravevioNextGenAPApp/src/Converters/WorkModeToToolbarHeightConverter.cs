using System;
using System.Globalization;
using System.Windows.Data;
using Dravevio.NextGenAP.Controls.Models.Converters;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Convert work mode to toolbar heights.
    /// </summary>
    public class WorkModeToToolbarHeightConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Convert the current work mode into toolbar height.
        /// </summary>
        /// <param name="value">'EditModeView' or 'RunMode'</param>
        /// <param name="targetType">(ignored)</param>
        /// <param name="parameter">'WorkModes.EditMode'</param>
        /// <param name="culture">(ignored)</param>
        /// <returns>Toolbar height for the corresponding value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In edit mode the height comes from the converter parameter, which arrives from XAML
            // as given and is null when it is omitted. Every other mode uses a fixed height of 60,
            // returned as a boxed int.
            return WorkModeConverterHelper.EditTabCanBeUsed(value)
                        ? parameter
                        : 60;
        }

        /// <summary>
        /// No convert back functionality.
        /// </summary>
        /// <param name="value">(ignored)</param>
        /// <param name="targetType">(ignored)</param>
        /// <param name="parameter">(ignored)</param>
        /// <param name="culture">(ignored)</param>
        /// <returns>(ignored)</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands the height back as it is, with no work mode recovered.
            return value;
        }

        #endregion
    }
}
