/*
 * Reports whether a TileFilterTypes flags value contains the flag passed as the converter
 * parameter. If either one is not a TileFilterTypes, the input value is returned unchanged.
 */
using SafetySetting2.Models;
using SafetySetting2.View.Controls;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SafetySetting2.View.Converters
{
    public class FilterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is TileFilterTypes && parameter is TileFilterTypes)
            {
                var filtervalue = (TileFilterTypes)value;
                var p = (TileFilterTypes)parameter;
                // True when every bit of p is also set in filtervalue; a parameter of zero always
                // gives true.
                return filtervalue.HasFlag(p);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return parameter;
        }
    }
}
