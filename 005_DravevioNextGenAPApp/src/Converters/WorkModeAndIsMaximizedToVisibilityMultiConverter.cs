/*
 * Hides or shows an element from two bound values: a work mode at index 0 and a maximized flag at
 * index 1. The element is shown only when the work mode allows the edit tab and the window is not
 * maximized.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Dravevio.NextGenAP.Controls.Models.Converters;

namespace Dravevio.NextGenAP.App.Converters
{
    public class WorkModeAndIsMaximizedToVisibilityMultiConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var isMaximized = false;
            Visibility result;

            if (values == null)
                return null;

            if (values.Count() != 2)
                return null;

            // Index 1 must be a bool, else null comes back instead of a Visibility.
            var isMaximizedRaw = values[1] as  bool?;
            if(isMaximizedRaw == null)
                return null;

            var workMode = values[0];
            isMaximized = isMaximizedRaw.Value;
            result = WorkModeConverterHelper.EditTabCanBeUsed(workMode) ? Visibility.Visible : Visibility.Collapsed;

            // Example: if the edit tab is usable and the window is maximized, the result is
            // Collapsed; if the edit tab is not usable, the result is Collapsed whatever the flag.
            if (isMaximized && result == Visibility.Visible)
                return Visibility.Collapsed;

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[0];
        }
        #endregion
    }
}
