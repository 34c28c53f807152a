/*
 * Turns any bound value into upper-case text for display through a WPF binding.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;

namespace Dravevio.NextGenAP.Core.Converters
{
    public class StringToUppercaseConverter : IValueConverter
    {
        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null stays null, so an empty binding shows nothing. Other values go through
            // ToString, and the casing follows the thread's current culture, not the culture
            // argument.
            return value == null ? null : value.ToString().ToUpper();
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Passes the value back as it was received.
            return value;
        }
    }
}
