/*
 * Maps a boolean binding to WPF visibility: true shows the element, and false hides it while it
 * keeps its layout space.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace Dravevio.NextGenAP.Core.Converters
{
    /// <summary>
    /// Convert value to bool and return hidden if false
    /// </summary>
    public class TrueToVisibleHiddenConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so a null or non-bool source throws instead of
            // falling back to a default.
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Passes the value back as it was received.
            return value;
        }
    }
}
