/*
 * Sums the ActualWidth of each DataGrid column whose Visibility is not Collapsed, so Hidden
 * columns still count toward the total. It then adds a fixed 32 when the third bound value is
 * true, and returns the total as a double.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    // Calculates and returns the addition of the width of all the visible columns of a DataGrid
    public class DataGridColumnsWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var dataGrid = values[0] as DataGrid;
            // A first value that is not a DataGrid returns UnsetValue, so the target keeps its
            // fallback or default width.
            if (dataGrid == null)
            {
                return DependencyProperty.UnsetValue;
            }
            double totalWidth = 0;

            foreach (var column in dataGrid.Columns)
            {
                if (column.Visibility != Visibility.Collapsed) 
                {
                    totalWidth += column.ActualWidth;
                }
            }

            // Anything other than a boxed true at index 2 adds nothing. Example: visible columns
            // of 100 and 50 with true give 182.
            if (values[2] is bool hasRowFeedbackIndicator && hasRowFeedbackIndicator)
            {
                totalWidth += 32;
            }

            return totalWidth;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
