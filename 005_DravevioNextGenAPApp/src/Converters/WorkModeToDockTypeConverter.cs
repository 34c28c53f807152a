/*
 * Docks an element at the top when the work mode allows the edit tab, and at the left otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Dravevio.NextGenAP.Controls.Models.Converters;

namespace Dravevio.NextGenAP.App.Converters
{
    public class WorkModeToDockTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return WorkModeConverterHelper.EditTabCanBeUsed(value)
                ? Dock.Top
                : Dock.Left;
        }

        /// <summary>
        /// Passes the value through unchanged, so no Dock is mapped back to a work mode.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
