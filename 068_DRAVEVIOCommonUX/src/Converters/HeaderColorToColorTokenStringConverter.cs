/*
 * Turns a HeaderCursorColor into the resource found in the main window under the key stored in Red
 * or Black. Any other input, including null or another enum member, yields UnsetValue, and
 * ConvertBack always yields UnsetValue. The result is the resource object itself, not the key
 * string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DRAVEVIO.CommonUX.Controls.Header;


namespace DRAVEVIO.CommonUX.Converters
{
    public class HeaderColorToColorTokenStringConverter : IValueConverter
    {

        public string Red
        {
            get;
            set;
        }

        public string Black
        {
            get;
            set;
        }
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is HeaderCursorColor)
            {
                var cursor = (HeaderCursorColor)value;

                var mainWindow = Application.Current.MainWindow;

                // Equals on the boxed enum matches only the exact member, so only Red and Black
                // reach a lookup.
                if (value.Equals(HeaderCursorColor.Red))
                {
                    // A missing key makes TryFindResource return null, and the null-conditional
                    // also yields null when there is no main window. In both cases the binding
                    // receives null rather than UnsetValue.
                    return mainWindow?.TryFindResource(Red);
                }else if (value.Equals(HeaderCursorColor.Black))
                {
                    return mainWindow?.TryFindResource(Black);
                }

            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
        #endregion
    }
}
