using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ParameterConverter.View
{
    /// <summary>
    /// Shows the element when the bound bool equals ConverterParameter, so a parameter of "False"
    /// inverts the mapping.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converter to toggle visiblity of UI elements.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConverterParameter must be a string that bool.Parse accepts ("True" or "False" in
            // any case). A missing parameter throws ArgumentNullException, and a non-bool value
            // throws on the cast.
            bool param = bool.Parse(parameter as string);
            if ((bool)value == param)
            {
                return Visibility.Visible;
            }
            else
            {
                // Hidden keeps the element's layout space; it is not Collapsed.
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Follows the same parameter rule as BoolToVisibilityConverter. With "True" the value passes
    /// through unchanged; with "False" it is negated.
    /// </summary>
    public class BoolToOppositeBoolConverter : IValueConverter
    {
        /// <summary>
        /// Converter which returns true when the source value equals the boolean parameter;
        /// with the parameter "False" it returns the opposite boolean.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool param = bool.Parse(parameter as string);
            bool val = (bool)value == param;
            return val;
        }

        /// <summary>
        /// Converting back is not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
