/*
 * Turns a boolean first binding value into a right margin: true gives Thickness(0,0,16,0), false
 * gives zero thickness, and a non-boolean first value gives DependencyProperty.UnsetValue, so the
 * binding falls back. Any further values are ignored, and ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Controls.Pagination
{
    public class PaginationMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is bool)
            {
                bool currentlyShow = (bool) values[0];
                if (values[0] is bool)
                {
                    bool hasChanged = (bool) values[0];
                    if (currentlyShow)
                    {
                        return new Thickness(0, 0, 16, 0);
                    }
                    else if(!currentlyShow)
                    {
                        return new Thickness(0, 0, 0, 0);
                    }
                }
            }

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
