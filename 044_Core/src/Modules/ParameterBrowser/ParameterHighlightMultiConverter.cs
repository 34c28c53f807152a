/*
 * Works like the single-value highlight converter, but the highlight switch arrives as the second
 * bound value instead of being read from settings. Item one must be a drive parameter, or the
 * result is null; item two must be a bool. It converts one way only.
 */
using Core.Lib.Interface;
using System;
using System.Windows.Data;

namespace Core.Modules.ParameterBrowser
{
    class ParameterHighlightMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(values[0] is IDriveParameter driveParameter))
                return null;

            bool highlightEnabled = (bool)values[1];
            return driveParameter.IsSignal && highlightEnabled;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
