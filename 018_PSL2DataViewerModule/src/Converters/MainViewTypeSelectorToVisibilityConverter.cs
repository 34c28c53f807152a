/*
 * Turns an integer view selector into a Visibility. It returns Visible only when the value equals
 * the integer converter parameter, and Collapsed otherwise; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PSL2DataViewerModule.Converters
{

    public class MainViewTypeSelectorToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
           CultureInfo culture)
        {
            var selectedViewType = value as int?;

            if (!selectedViewType.HasValue)
                return Visibility.Collapsed;

            // The parameter must be a boxed int or the cast throws. A value that is not an int, or
            // is null, is already Collapsed above. Value 1 with parameter 1 gives Visible.
            return (Equals(selectedViewType.Value, (int)parameter)) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType,
           object parameter, CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }

}
