/*
 * Maps a bool expanded flag to a grid row or column size, so an expanded element fills the
 * remaining star space and a collapsed one sizes to its content.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dravevio.NextGenAP.App.Converters
{
    /// <summary>
    /// Converts the expanded property input to the gridlength output.
    /// </summary>
    public class ExpandedToGridLengthConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-bool input falls back to Auto, the same as false.
            if (!(value is bool))
            {
                return GridLength.Auto;
            }
            if ((bool)value)
            {
                return new GridLength(1, GridUnitType.Star);
            }
            return GridLength.Auto;
        }

        /// <summary>
        /// Returns the input unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;

        }
        #endregion
    }
}
