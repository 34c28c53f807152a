/*
 * Maps a DataGridRowSize and a row height to vertical padding. Small, Medium and Large use fixed
 * top and bottom pairs, Custom picks a step from the height band, and any other mode returns
 * UnsetValue.
 */
using DRAVEVIO.CommonUX.Controls.DataGrid;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    public class DataGridRowPaddingConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values are unboxed directly, so value 0 must be a boxed DataGridRowSize and
            // value 1 a boxed int. A double height or UnsetValue throws InvalidCastException.
            var mode = (DataGridRowSize)values[0];
            var height = (int)values[1];
            
            if(mode == DataGridRowSize.Small)
            {
                return new Thickness(0, 4, 0, 4);
            }
            else if (mode == DataGridRowSize.Medium)
            {
                // Medium is uneven: 8 above and 7 below.
                return new Thickness(0, 8, 0, 7);
            }
            else if(mode == DataGridRowSize.Large)
            {
                return new Thickness(0, 12, 0, 12);
            }
            else if (mode == DataGridRowSize.Custom)
            {
                // Custom bands: up to 31 gives no padding, 32–47 gives 4, 48–63 gives 8, 64–87
                // gives 12, and 88 or more gives 16. For example, height 50 gets 8 on top and
                // bottom, and negative heights fall in the first band.
                if(height <= 31)
                {
                    return new Thickness(0, 0, 0, 0);
                }
                else if (height >= 32 && height <= 47)
                {
                    return new Thickness(0, 4, 0, 4);
                }
                else if (height >= 48 && height <= 63)
                {
                    return new Thickness(0, 8, 0, 8);
                }
                else if (height >= 64 && height <= 87)
                {
                    return new Thickness(0, 12, 0, 12);
                }
                else if (height >= 88)
                {
                    return new Thickness(0, 16, 0, 16);
                }
            }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
