/*
 * Turns a bound item into a highlight flag for the parameter browser. The result is true only for
 * a drive parameter marked as a signal while the saved setting enables signal highlighting. Any
 * other item gives null, and conversion back is not supported.
 */
using Core.Lib.Interface;
using System;
using System.Windows.Data;

namespace Core.Modules.ParameterBrowser
{
    public class IsParameterHighlightedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var param = value as IDriveParameter;
            if (param == null)
                return null;

            return param.IsSignal && Properties.Settings.Default.HighlightSignalsInBrowser;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
