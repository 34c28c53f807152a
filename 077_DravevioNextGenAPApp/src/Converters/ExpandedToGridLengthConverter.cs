/*
 * Maps an expanded flag to a grid size: true gives one star so the part fills the remaining space,
 * while false or any non-bool value gives Auto.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dravevio.NextGenAP.App.Converters
{
    public class ExpandedToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool))
                return GridLength.Auto;

            if ((bool) value)
                return new GridLength(1, GridUnitType.Star);

            return GridLength.Auto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
