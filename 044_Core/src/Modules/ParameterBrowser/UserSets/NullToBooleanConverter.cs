using System;
using System.Windows.Data;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Returns true when the value is null; any parameter passed
    /// to the converter inverts the result.
    /// </summary>
    public class NullToBooleanConverter : IValueConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null gives true, any other value gives false.
            bool isNull = value == null ? true : false;

            // Any non-null parameter inverts the result, whatever its value, so even "False"
            // inverts.
            if (parameter != null)
            {
                return !isNull;
            }
            return isNull;
        }

        /// <summary>
        /// Returns the value unchanged, so two-way bindings receive the bound value back rather
        /// than a reconstructed object.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion Methods
    }
}
