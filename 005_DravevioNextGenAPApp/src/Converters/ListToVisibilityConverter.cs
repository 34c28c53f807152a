using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converts list's count to visibility.
    /// </summary>
    public class ListToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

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
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; a null or any other type, such as a long or a
            // collection itself, throws an exception here. A count of zero collapses the element
            // so it takes no layout space, and any other count, including a negative one, shows
            // it.
            return (int)value == 0 ? Visibility.Collapsed : Visibility.Visible;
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
            // Returns the Visibility unchanged, so a two-way binding would push a Visibility back
            // into the count source.
            return value;
        }

        #endregion
    }
}
